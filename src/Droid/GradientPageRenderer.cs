/*
 * Applies the gradient background to a page when the stored UseCustomTheme setting is on, reading
 * it from App.Database each time a page element changes. Otherwise the default background stays.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Views.InputMethods;

[assembly: ExportRenderer(typeof(Page), typeof(miriLio.Droid.GradientPageRenderer))]
namespace miriLio.Droid
{
    public class GradientPageRenderer : PageRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);

            if (App.Database.Settings.UseCustomTheme)
            {

                SetBackgroundResource(Resource.Drawable.gradientTest);
            }
        }
    }
}
