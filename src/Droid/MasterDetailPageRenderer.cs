/*
 * Makes the hardware Menu key open the master pane of a MasterDetailPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;

[assembly: ExportRenderer(typeof(MasterDetailPage), typeof(miriLio.Droid.MasterDetailPageRenderer))]
namespace miriLio.Droid
{
    public class MasterDetailPageRenderer: MasterDetailRenderer
    {
        /// <summary>
        /// Set in OnElementChanged. It is null when the element is not a MasterDetailPage, and Menu
        /// is then passed on to the base.
        /// </summary>
        MasterDetailPage md;
        protected override void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
            base.OnElementChanged(oldElement, newElement);
            md = newElement as MasterDetailPage;
        }

        public override bool OnKeyDown(Keycode keyCode, Android.Views.KeyEvent e)
        {
            // Returning true consumes the key; every other key goes to the base.
            if (keyCode == Keycode.Menu && md != null)
            {

                md.IsPresented = true;
                return true;

            }
            return base.OnKeyDown(keyCode, e);
        }
    }
}
