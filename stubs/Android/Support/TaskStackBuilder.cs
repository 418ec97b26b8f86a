/* Stand-in for Android.Support.V4's Android.Support.V4.App.TaskStackBuilder. */
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public sealed class TaskStackBuilder : Java.Lang.Object
    {
        TaskStackBuilder()
        {
        }

        public static TaskStackBuilder Create(Context context)
        {
            return new TaskStackBuilder();
        }

        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass)
        {
            return this;
        }

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            return this;
        }

        /// <summary>
        /// The stack and intents added were not kept, and this ignores its arguments too.
        /// </summary>
        public PendingIntent GetPendingIntent(int requestCode, int flags)
        {
            return new PendingIntent();
        }
    }
}
