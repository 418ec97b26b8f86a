/*
 * Supplies table rows to a native ListView and keeps the context, list and Forms table it was
 * built with. It draws the first row as an empty view, and after each tap or long press it clears
 * the list's selection and focus.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Widget;
using Android.Views;
using System.Reflection;


namespace miriLio.Droid
{
    public static class ObjectTypeHelper
    {
        /// <summary>
        /// Looks up a public property named Instance on the object's runtime type, and returns null
        /// when there is none or when its value is not a T.
        /// </summary>
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            var propInfo = obj.GetType().GetProperty("Instance");
            return propInfo == null ? null : propInfo.GetValue(obj, null) as T;
        }
    }

    public class AndroidTableViewModelRenderer : TableViewModelRenderer
    {
        public Context context;
        public Android.Widget.ListView listView;
        public TableView tableView;

        public AndroidTableViewModelRenderer(Context context, Android.Widget.ListView table, TableView tableView)
            : base(context, table, tableView)
        {

            this.context = context;
            this.listView = table;
            this.tableView = tableView;

            table.ItemClick += table_ItemClick;
            table.ItemLongClick += table_ItemLongClick;


        }

        void table_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            listView.Selected = false;
            listView.ClearFocus();
        }


        void table_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            listView.Selected = false;
            listView.ClearFocus();
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            // Position 0 gets a fresh empty View instead of the base row, so that row shows
            // nothing and convertView is not reused for it. Every other position, for example 1,
            // is built by the base.
            if(position == 0){
                return new Android.Views.View(context);
            }
            return base.GetView(position, convertView, parent);
        }

    }
}
