/*
 * Registers a TableView renderer whose only override passes the element change straight to the
 * base TableViewRenderer, so tables render with the default behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportRenderer(typeof(TableView), typeof(miriLio.Droid.AndroidTableViewRenderer))]
namespace miriLio.Droid
{
    public class AndroidTableViewRenderer : TableViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);      
        }
    }
}
