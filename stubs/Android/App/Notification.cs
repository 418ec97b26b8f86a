/* Stand-in for Mono.Android's Android.App.NotificationManager, Notification, PendingIntent,
   PendingIntentFlags and NotificationDefaults: a posted notification is reported as leaving the app. */
using System;

namespace Android.App
{
    public sealed class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager()
        {
        }

        /// <summary>
        /// This only reports the id, title and text, whereas Android's Notify shows the
        /// notification and replaces any shown under the same id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            StandIn.Phone.Report($"notification {id}: {notification.Title} | {notification.Text}");
        }
    }

    public sealed class Notification : Java.Lang.Object
    {
        internal Notification(string title, string text)
        {
            Title = title;
            Text = text;
        }

        internal string Title { get; }

        internal string Text { get; }
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        internal PendingIntent()
        {
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2,
    }
}
