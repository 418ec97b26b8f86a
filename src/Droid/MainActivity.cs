/*
 * Hosts the Forms app as the launcher activity and gives shared code access to Android services.
 * OnCreate picks the light or dark theme from the stored IsAndroidDark setting and publishes it in
 * the static isDark that the tab renderer reads. It then stores itself in Instance for code such
 * as the web view client, sets the pl-PL culture, initialises Forms and loads App. Other members
 * copy text to the clipboard, report connectivity, register for GCM, post a cancelled-classes
 * notification and restart the activity.
 */
using System;

using miriLio.Helpers;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Net;
using Android.Content.PM;
using Android.Content.Res;
using System.Globalization;
using USOSApiProxy;
using Gcm.Client;
using Android.Support.V4.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace miriLio.Droid
{
    [Activity(Label = "miriLio", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsApplicationActivity
    {
        /// <summary>
        /// Fixed id, so each new cancelled-classes notification replaces the previous one instead
        /// of stacking.
        /// </summary>
        private static readonly int CancelledClassesNotificationId = 1000;
        /// <summary>
        /// Null until OnCreate runs; every branch of the theme switch then sets it.
        /// </summary>
        public static bool? isDark { get; set; }
        public static MainActivity Instance { get; set; }

        public void SendToClipboard(string val){
            var cbManager = (ClipboardManager)GetSystemService(ClipboardService);
            // The clip replaces whatever the primary clip held before.
            var cbData = ClipData.NewPlainText("", val); // Label and text, could be another string
            cbManager.PrimaryClip = cbData;
        }


        public bool IsConected
        {
            get
            {
                try
                {

                    bool WiFi = false;
                    bool Mobile = false;

                    var connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                    var networkInfos = connectivityManager.GetAllNetworkInfo();
                    // Returns true when any network whose upper-cased type name is WIFI or MOBILE
                    // reports connected; for example, WIFI down and MOBILE up gives true. Other
                    // type names are ignored, and any exception reports false.
                    foreach (var netinfo in networkInfos)
                    {
                        if (netinfo.TypeName.ToUpper() == "WIFI")
                            if (netinfo.IsConnected) WiFi = true;
                        if (netinfo.TypeName.ToUpper() == "MOBILE")
                            if (netinfo.IsConnected) Mobile = true;
                    }
                    return WiFi || Mobile;
                }
                catch
                {
                    return false;
                }
            }
        }

        public void RegisterGCM()
        {
            try
            {
                // A device that is already registered only resends its stored registration id to
                // the server, blocking until that call finishes. Otherwise the device and manifest
                // checks run before Register, whose result arrives later through
                // DroidBroadcastReceiver.
                if (GcmClient.IsRegistered(this))
                {
                    AsyncHelpers.RunSync(() => App.api.RegisterGCM(GcmClient.GetRegistrationId(this)));
                }
                else
                {
                    GcmClient.CheckDevice(this);
                    GcmClient.CheckManifest(this);
                    GcmClient.Register(this, DroidBroadcastReceiver.SENDER_IDS);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers never see them.
                AsyncHelpers.RunSync(async () => await Logger.TraceError("Cannot register GCM: {0}", ex, ex.Message));
            }

        }

        protected override void OnCreate(Bundle bundle)
        {
            // SetTheme runs before base.OnCreate so the theme is in place when the window's views
            // are created. Only 1 selects dark; -1 and any other value, for example 0, select
            // light.
            switch (App.Database.Settings.IsAndroidDark)
            {
                case -1:
                    SetTheme(Android.Resource.Style.ThemeHoloLight);
                    isDark = false;
                    break;
                case 1:
                    SetTheme(Resource.Style.KaizenDark);
                    isDark = true;
                    break;
                default:
                    SetTheme(Android.Resource.Style.ThemeHoloLight);
                    isDark = false;
                    break;
            }

            base.OnCreate(bundle);
            Instance = this;
            // The default cultures apply to threads that have not set their own, so formatting
            // uses pl-PL.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("pl-PL");
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("pl-PL");

            Xamarin.Forms.Forms.Init(this, bundle);
            if (isDark != null)
            {
                if (isDark.Value)
                {
                    this.ActionBar.SetIcon(Resource.Drawable.ic_launcher_dark);
                }
                else
                {
                    this.ActionBar.SetIcon(Resource.Drawable.ic_launcher_light);
                }
            }

            LoadApplication(new App());
        }

        void PushLocalNotification()
        {
            var val = new Bundle();
            val.PutInt("count", 1);
            // The count extra and the parent stack let the notification reopen MainActivity with a
            // proper back stack. UpdateCurrent replaces the extras of an existing pending intent
            // that uses request code 0.
            var resultIntent = new Intent(this, typeof(MainActivity));
            resultIntent.PutExtras(val);

            var stackBuilder = Android.Support.V4.App.TaskStackBuilder.Create(this);
            stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(MainActivity)));
            stackBuilder.AddNextIntent(resultIntent);

            var resultPendingIntent = stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);

            // Create the notification:
            var builder = new NotificationCompat.Builder(this)
                .SetAutoCancel(true) // Dismiss the notification from the notification area when the user clicks on it
                .SetContentIntent(resultPendingIntent) // Start up this activity when the user clicks the intent.
                .SetContentTitle("Button Clicked") // Set the title
                .SetNumber(1) // Display the count in the Content Info
                .SetSmallIcon(Resource.Drawable.ic_cancelled_class) // This is the icon to display
                .SetContentText("Zajęcia zostały odwołane!"); // the message to display.


            // Finally, publish the notification:
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.Notify(CancelledClassesNotificationId, builder.Build());
        }

        public void StartAct(Intent i){
            this.StartActivity(i);
        }

        public void ShowMainPage() 
        {
            this.StartActivity(new Intent(this, typeof(OrderEntryActivity)));
        }

        public void Logout() 
        {
          
        }

        public void ShowActivityIndicator() 
        {
            
        }

        public void ShowError(Exception ex) 
        {
           
        }

        internal void Restart()
        {
            // The new MainActivity runs OnCreate again and rereads the theme setting, and
            // finishing this one leaves only the new instance.
            StartActivity(new Intent(this, typeof(MainActivity)));
            this.Finish();
        }
    }
}
