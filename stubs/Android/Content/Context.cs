/* Stand-in for Mono.Android's Android.Content.Context: the system services the app asks for,
   one of each on the phone. */
namespace Android.Content
{
    /// <summary>
    /// Only the clipboard, connectivity and notification services exist here; any other name gives
    /// null, even ones Android serves.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";

        static readonly ClipboardManager clipboard = new ClipboardManager();
        static readonly Android.Net.ConnectivityManager connectivity = new Android.Net.ConnectivityManager();
        static readonly Android.App.NotificationManager notifications = new Android.App.NotificationManager();

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ClipboardService:
                    return clipboard;
                case ConnectivityService:
                    return connectivity;
                case NotificationService:
                    return notifications;
                default:
                    return null;
            }
        }
    }
}
