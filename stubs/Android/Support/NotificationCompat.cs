/* Stand-in for Android.Support.V4's Android.Support.V4.App.NotificationCompat.Builder: keeps the
   title and text that the built notification shows. */
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            string title;
            string text;

            public Builder(Context context)
            {
            }

            /// <summary>
            /// Like each setter but title and text, ignores its argument; the built notification
            /// has no icon, intent, number or defaults.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                this.title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                this.text = text;
                return this;
            }

            public Builder SetNumber(int number)
            {
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                return this;
            }

            public Builder SetDefaults(int defaults)
            {
                return this;
            }

            public Notification Build()
            {
                return new Notification(title, text);
            }
        }
    }
}
