/*
 * Stand-in only, not an Android API: the seam between the Android host stand-in (this library)
 * and the phone stand-in (stubs/Device). What leaves the app is reported here as one line, and
 * the phone hooks in what Android itself would do (starting and finishing activities).
 */
using System;

namespace StandIn
{
    public static class Phone
    {
        /// <summary>Raised for everything that leaves the app: a URI or intent opened, the clipboard, a notification, an activity started or finished.</summary>
        public static event Action<string> Left;

        public static void Report(string line)
        {
            Left?.Invoke(line);
        }

        /// <summary>The phone's storage: the app's personal folder.</summary>
        public static string Storage
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        /// <summary>Whether the phone's Wi-Fi is connected (ConnectivityManager reads it).</summary>
        public static bool WifiConnected { get; set; } = true;

        /// <summary>Set by the phone: starts an activity of the given type, as Android does for an explicit intent.</summary>
        public static Action<Type, Android.Content.Intent> Launch;

        /// <summary>Set by the phone: an activity called Finish.</summary>
        public static Action<Android.App.Activity> Finished;
    }
}
