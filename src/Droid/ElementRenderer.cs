/*
 * Themes every TextCell row. The background drawable and the text colour of the first label follow
 * LoginPage.isDark, which is checked each time a row view is produced.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Views.InputMethods;
using miriLio.Droid;
using Android.Content;
using Android.Views.Animations;
using Android.Graphics;
using Android.Widget;

[assembly: ExportRenderer(typeof(TextCell), typeof(ElementRenderer))]
namespace miriLio.Droid
{
    public class ElementRenderer : TextCellRenderer
    {
        protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, ViewGroup parent, Android.Content.Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context);
            view.SetBackgroundResource(LoginPage.isDark ? Resource.Drawable.gradientTableViewRowShadowDark : Resource.Drawable.gradientTableViewRowShadow);

            LinearLayout l = (LinearLayout)view;
            // Reaches the label by its position in the base cell layout: the second child, a
            // LinearLayout, then that child's first child. Any other layout makes these casts
            // fail.
            var v = (TextView)(l.GetChildAt(1) as LinearLayout).GetChildAt(0);
            if(!LoginPage.isDark){
                v.SetTextColor(Android.Graphics.Color.White);
            }
            else{
                v.SetTextColor(App.ZALROBEXAccentColor.ToAndroid());
            }
            return view;
        }
    }
}
