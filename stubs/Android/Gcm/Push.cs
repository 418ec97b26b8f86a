/*
 * Stand-in only, not a Gcm.Client API: the phone's `push` command. It delivers a GCM message to the
 * app's receiver as Google would, with the title and message as its "title" and "msg" extras.
 */
using Android.Content;
using Android.OS;

namespace StandIn
{
    public static class Gcm
    {
        public static void Push(Context context, string title, string message)
        {
            var extras = new Bundle();
            if (title != null)
                extras.PutString("title", title);
            if (message != null)
                extras.PutString("msg", message);
            global::Gcm.Client.GcmClient.Deliver(context, global::Gcm.Client.Constants.INTENT_FROM_GCM_MESSAGE, extras);
        }
    }
}
