/* Stand-in for Mono.Android's Android.Content.Intent: an action or a target activity type, a data
   URI and extras. */
using System;
using Android.OS;

namespace Android.Content
{
    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";

        Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            TargetType = type;
        }

        public string Action { get; }

        /// <summary>Stand-in only: the activity or service type of an explicit intent.</summary>
        public Type TargetType { get; }

        public Android.Net.Uri Data { get; private set; }

        public Bundle Extras
        {
            get { return extras; }
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            if (this.extras == null)
                this.extras = new Bundle();
            foreach (var pair in extras.Values)
                this.extras.Values[pair.Key] = pair.Value;
            return this;
        }
    }
}
