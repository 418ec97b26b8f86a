/*
 * Renders every Xamarin.Forms ListView through the stock ListViewRenderer. Its only override calls
 * the base unchanged, so lists keep the default behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ListView), typeof(miriLio.Droid.AndroidListViewRenderer))]
namespace miriLio.Droid
{
    public class AndroidListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);       
        }
    }
}
