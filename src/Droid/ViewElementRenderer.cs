/*
 * Gives every ViewCell row a background drawable chosen from LoginPage.isDark each time a row view
 * is produced: the dark shadow when true, the left-dark variant when false.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Views.InputMethods;
using miriLio.Droid;
using Android.Content;

[assembly: ExportRenderer(typeof(ViewCell), typeof(ViewElementRenderer))]
namespace miriLio.Droid
{
    public class ViewElementRenderer : ViewCellRenderer
    {
        protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, ViewGroup parent, Android.Content.Context context)
        {
            // The base builds the cell's content first; only its background is changed here.
            var view = base.GetCellCore(item, convertView, parent, context);
            view.SetBackgroundResource(LoginPage.isDark ? Resource.Drawable.gradientTableViewRowShadowDark : Resource.Drawable.gradientTableViewRowShadowLeftDark);

            return view;
        }
    }
}
