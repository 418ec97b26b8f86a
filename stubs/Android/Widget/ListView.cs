/* Stand-in for Mono.Android's Android.Widget.AdapterView, ListView and BaseAdapter: a list keeps
   its adapter and the row-click events the app subscribes to. */
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        /// <summary>
        /// Nothing here raises this or ItemLongClick; Android raises them when a row is tapped or
        /// held.
        /// </summary>
        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
            {
                Handled = handled;
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public bool Handled { get; set; }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only stored; Android would build rows from it with GetView.
        /// </summary>
        public BaseAdapter Adapter { get; set; }
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }
}
