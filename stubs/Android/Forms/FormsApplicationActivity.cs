/*
 * Stand-in for Xamarin.Forms.Platform.Android's FormsApplicationActivity: the activity that shows
 * a Forms Application. LoadApplication makes the app's MainPage the shown page and follows it
 * when it is replaced; Back goes to the shown page first, as on Android.
 */
using System.ComponentModel;
using Android.App;
using Xamarin.Forms;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : Activity
    {
        Application application;

        protected void LoadApplication(Application application)
        {
            if (StandIn.Host.Activity != null && StandIn.Host.Activity != this)
                StandIn.Host.Clear();
            StandIn.Host.Activity = this;
            this.application = application;
            Application.SetCurrentApplication(application);
            application.PropertyChanged += Application_PropertyChanged;
            StandIn.Host.SyncPages();
        }

        void Application_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage) && StandIn.Host.Activity == this)
                StandIn.Host.SyncPages();
        }

        public override void OnBackPressed()
        {
            if (application?.MainPage != null && application.MainPage.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }
    }
}
