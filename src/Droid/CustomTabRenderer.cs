/*
 * Sets light or dark icons on the action bar tabs of a TabbedPage, choosing each icon from
 * MainActivity.isDark and the type of the matching child page. The renderer listens to global
 * layout passes of its view tree. _isFirstDesign marks that icons are due: it is set again on
 * element change, visibility change and detach, and SetIcons clears it. Icons are therefore
 * applied once per reset rather than on every layout pass.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using miriLio.Droid;
using Android.App;
using Android.Views;

[assembly: ExportRenderer(typeof(Xamarin.Forms.TabbedPage), typeof(CustomTabRenderer))]
namespace miriLio.Droid
{
    public class CustomTabRenderer : TabbedRenderer, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private Activity _activity;
        private bool _isFirstDesign = true;
        private TabbedPage p; 



        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);

            // Unsubscribe
            if (e.OldElement != null)
            {
                // The listener is removed for the old element and added for the new one, so
                // swapping elements never leaves the renderer registered twice.
                ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            }

            // Subscribe
            if (e.NewElement != null)
            {
                ViewTreeObserver.AddOnGlobalLayoutListener(this);
            }

            _activity = Context as Activity;
            // p is the page whose Children are matched to tabs by index in SetIcons.
            p = e.NewElement;
            _isFirstDesign = true;
        }

        protected override void OnVisibilityChanged(Android.Views.View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            _isFirstDesign = true;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _isFirstDesign = true;
        }

        protected override void Dispose(bool disposing)
        {
            // The view tree keeps its listeners: this renderer leaves it when disposed.
            if (disposing)
                ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            base.Dispose(disposing);
        }

        public override void OnWindowFocusChanged(bool hasWindowFocus)
        {
            base.OnWindowFocusChanged(hasWindowFocus);
        }

        public void SetIcons(ActionBar actionBar)
        {
            // Tab i is matched to p.Children[i], so tab order must follow the page's children.
            // While isDark is null every tab is skipped, yet the flag below is still cleared.
            if (actionBar.TabCount > 0)
            {
                for (int i = 0; i < actionBar.TabCount; i++)
                {
                    if(MainActivity.isDark != null){
                        ActionBar.Tab tab = actionBar.GetTabAt(i);

                        // Example: with isDark true, a TimeTablePage child at index 2 gets the
                        // white calendar icon on tab 2. A child type not listed here keeps
                        // whatever icon it already had.
                        if(p.Children[i] is EventsPage){
                            tab.SetIcon(MainActivity.isDark.Value ? Resource.Drawable.ic_event_white : Resource.Drawable.ic_event);
                        }
                        else if(p.Children[i] is NewsPage){
                            tab.SetIcon(MainActivity.isDark.Value ? Resource.Drawable.news_white : Resource.Drawable.news);
                        }
                        else if(p.Children[i] is UserProfilePage){
                            tab.SetIcon(MainActivity.isDark.Value ? Resource.Drawable.ic_account_box_white : Resource.Drawable.ic_account_box);
                        }
                        else if(p.Children[i] is UserProfilePageNew){
                            tab.SetIcon(MainActivity.isDark.Value ? Resource.Drawable.ic_account_box_white : Resource.Drawable.ic_account_box);
                        }
                        else if(p.Children[i] is MyStudiesPage){
                            tab.SetIcon(MainActivity.isDark.Value ? Resource.Drawable.ic_account_box_white : Resource.Drawable.ic_account_box);
                        }
                        else if(p.Children[i] is TimeTablePage){
                            tab.SetIcon(MainActivity.isDark.Value ? Resource.Drawable.ic_calendar_day_white : Resource.Drawable.ic_calendar_day);
                        }
                        else if(p.Children[i] is CancelledClassesPage){
                            tab.SetIcon(MainActivity.isDark.Value ? Resource.Drawable.ic_cancelled_class : Resource.Drawable.ic_cancelled_class_light);
                        }
                    }
                }
            }

            _isFirstDesign = false;
            actionBar.NavigationMode = ActionBarNavigationMode.Tabs;
        }


        public void OnGlobalLayout()
        {
            // In Standard mode the method returns and the flag stays set, so the first later pass
            // in tab mode still applies the icons.
            if(_activity.ActionBar.NavigationMode == ActionBarNavigationMode.Standard){
                return;
            }

            if (_isFirstDesign)
            {
                SetIcons(_activity.ActionBar);
            }
        }



    }
}
