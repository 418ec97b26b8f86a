/*
 * Receives push and boot broadcasts and hands them, through the GCM client base class, to
 * MyIntentService. Only senders holding the GCM intents permission can deliver to it.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Gcm.Client;
using USOSApiProxy;
using Android.OS;

namespace miriLio.Droid
{
    [BroadcastReceiver(Permission = Constants.PERMISSION_GCM_INTENTS, Enabled = true, Exported = true)]
    [IntentFilter(new string[] { Intent.ActionBootCompleted })]
    [IntentFilter(new string[] { Constants.INTENT_FROM_GCM_MESSAGE }, Categories = new string[] { "pl.welnetec.miriLio" })]
    [IntentFilter(new string[] { Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK }, Categories = new string[] { "pl.welnetec.miriLio" })]
    [IntentFilter(new string[] { Constants.INTENT_FROM_GCM_LIBRARY_RETRY }, Categories = new string[] { "pl.welnetec.miriLio" })]
    public class DroidBroadcastReceiver : GcmBroadcastReceiverBase<MyIntentService>
    {
        // Sender ids passed to GcmClient.Register by MainActivity.RegisterGCM.
        public static string[] SENDER_IDS = new string[] { "YOUR_GCM_SENDER_ID" };

        // Android creates receivers through a public parameterless constructor.
        public DroidBroadcastReceiver()
        {
        }
    }
}
