/* Stand-in for Mono.Android's Android.App.ActionBar, its Tab and ActionBarNavigationMode. */
using System.Collections.Generic;

namespace Android.App
{
    public enum ActionBarNavigationMode
    {
        Standard = 0,
        List = 1,
        Tabs = 2,
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly List<Tab> tabs = new List<Tab>();

        internal ActionBar()
        {
        }

        /// <summary>Stand-in only: the icon last set with SetIcon.</summary>
        public int IconResId { get; private set; }

        public ActionBarNavigationMode NavigationMode { get; set; }

        public int TabCount
        {
            get { return tabs.Count; }
        }

        public void SetIcon(int resId)
        {
            IconResId = resId;
        }

        public Tab GetTabAt(int index)
        {
            return tabs[index];
        }

        public class Tab : Java.Lang.Object
        {
            /// <summary>Stand-in only: the icon last set with SetIcon.</summary>
            public int IconResId { get; private set; }

            public Tab SetIcon(int resId)
            {
                IconResId = resId;
                return this;
            }
        }
    }
}
