/*
 * Stand-in for the renderer side of Xamarin.Forms.Platform.Android: ExportRendererAttribute, the
 * renderer base classes the app derives from, and plain native views that keep what a renderer
 * sets on them. StandIn.Host creates a renderer when the phone shows its element or cell and calls
 * it as the platform does (SetElement -> OnElementChanged, GetCell -> GetCellCore).
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Renderers here are driven only through SetElement and GetCell, so OnElementChanged and
    /// GetCellCore are their only hooks; no property-change, measure or layout calls reach them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; private set; }

        public TElement NewElement { get; private set; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        AView View { get; }

        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer() : base(Forms.Context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element
        {
            get { return Element; }
        }

        AView IVisualElementRenderer.View
        {
            get { return this; }
        }

        /// <summary>
        /// Only records the element and raises OnElementChanged; Android's renderer also follows
        /// the element's property changes.
        /// </summary>
        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TElement)element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
    }

    public class TabbedRenderer : VisualElementRenderer<TabbedPage>
    {
    }

    /// <summary>On Android a DrawerLayout holding the master and the detail.</summary>
    public class MasterDetailRenderer : ViewGroup, IVisualElementRenderer
    {
        /// <summary>
        /// Holds no master or detail views here, unlike Android's drawer.
        /// </summary>
        public MasterDetailRenderer() : base(Forms.Context)
        {
        }

        public VisualElement Element { get; private set; }

        AView IVisualElementRenderer.View
        {
            get { return this; }
        }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(old, element);
        }

        protected virtual void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            // No adapter is set here, so the native list has no rows; Android fills it from
            // ItemsSource.
            if (Control == null)
                SetNativeControl(new global::Android.Widget.ListView(Context));
        }
    }

    public class TableViewRenderer : ViewRenderer<TableView, global::Android.Widget.ListView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                SetNativeControl(new global::Android.Widget.ListView(Context));
                Control.Adapter = GetModelRenderer(Control, e.NewElement);
            }
        }

        protected virtual TableViewModelRenderer GetModelRenderer(global::Android.Widget.ListView listView, TableView view)
        {
            return new TableViewModelRenderer(Context, listView, view);
        }
    }

    /// <summary>The adapter that gives a TableView's rows to its native list: each section's header, then its cells.</summary>
    public class TableViewModelRenderer : BaseAdapter
    {
        readonly Context context;
        readonly TableView view;

        public TableViewModelRenderer(Context context, global::Android.Widget.ListView listView, TableView view)
        {
            this.context = context;
            this.view = view;
        }

        public override AView GetView(int position, AView convertView, ViewGroup parent)
        {
            foreach (var section in view.Root)
            {
                if (position == 0)
                    return new TextView(context) { Text = section.Title };
                if (position <= section.Count)
                    return StandIn.Host.CellView(section[position - 1]);
                position -= section.Count + 1;
            }
            return null;
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                // Nothing is loaded here; Android's renderer also loads the element's Source.
                SetNativeControl(new global::Android.Webkit.WebView(Context));
                Control.SetWebViewClient(new global::Android.Webkit.WebViewClient());
            }
        }
    }

    public class SwitchRenderer : ViewRenderer<Switch, global::Android.Widget.Switch>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                SetNativeControl(new global::Android.Widget.Switch(Context));
                // Changes run one way here, from element to switch; Android also writes the
                // switch's own changes back to IsToggled.
                e.NewElement.Toggled += (s, a) => Control.Checked = a.Value;
            }
            Control.Checked = e.NewElement.IsToggled;
        }
    }

    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            return GetCellCore(item, convertView, parent, context);
        }

        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            return new LinearLayout(context);
        }
    }

    /// <summary>A row: the image, then a vertical layout with the text and the detail.</summary>
    public class TextCellRenderer : CellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            var cell = (TextCell)item;
            var row = new LinearLayout(context);
            var texts = new LinearLayout(context);
            texts.AddView(new TextView(context) { Text = cell.Text });
            texts.AddView(new TextView(context) { Text = cell.Detail });
            // This image stays empty, also for ImageCellRenderer, which on Android loads the
            // cell's ImageSource.
            row.AddView(new ImageView(context));
            row.AddView(texts);
            return row;
        }
    }

    public class ImageCellRenderer : TextCellRenderer
    {
    }

    public class ViewCellRenderer : CellRenderer
    {
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            return new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>AppCompat's activity; the app imports this namespace.</summary>
    public class FormsAppCompatActivity : FormsApplicationActivity
    {
    }
}
