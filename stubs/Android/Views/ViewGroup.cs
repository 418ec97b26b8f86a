/* Stand-in for Mono.Android's Android.Views.ViewGroup: a view holding child views in order. */
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public abstract class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// Adds even a view that already has a parent, where Android throws.
        /// </summary>
        public void AddView(View child)
        {
            children.Add(child);
        }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }
    }
}
