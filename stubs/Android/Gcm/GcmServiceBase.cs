/* Stand-in for Gcm.Client's GcmBroadcastReceiverBase and GcmServiceBase: the app's receiver hands
   each GCM intent to a new instance of its service, which calls the matching callback. */
using Android.Content;

namespace Gcm.Client
{
    public abstract class GcmBroadcastReceiverBase<TService> : BroadcastReceiver where TService : GcmServiceBase, new()
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Runs the service synchronously, where Gcm.Client starts it as an Android service.
            new TService().HandleIntent(context, intent);
        }
    }

    public abstract class GcmServiceBase : Context
    {
        protected GcmServiceBase(params string[] senderIds)
        {
        }

        internal void HandleIntent(Context context, Intent intent)
        {
            // Unlike Gcm.Client, error extras and retry intents are dropped here, so OnError and
            // OnRecoverableError never run.
            switch (intent.Action)
            {
                case Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK:
                    if (intent.Extras.ContainsKey("unregistered"))
                        OnUnRegistered(context, intent.Extras.GetString("unregistered"));
                    else
                        OnRegistered(context, intent.Extras.GetString("registration_id"));
                    break;
                case Constants.INTENT_FROM_GCM_MESSAGE:
                    OnMessage(context, intent);
                    break;
            }
        }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnUnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);

        protected abstract void OnError(Context context, string errorId);

        protected virtual bool OnRecoverableError(Context context, string errorId)
        {
            return true;
        }
    }
}
