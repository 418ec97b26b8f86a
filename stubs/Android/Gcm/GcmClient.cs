/* Stand-in for Gcm.Client's GcmClient: registering makes a registration id, keeps it in the phone's
   storage and delivers it to the app's GCM receiver, as GCM does, on the calling thread. */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Android.App;
using Android.Content;
using Android.OS;

namespace Gcm.Client
{
    public static class GcmClient
    {
        static string RegistrationFile
        {
            get { return Path.Combine(StandIn.Phone.Storage, "gcm_registration_id"); }
        }

        /// <summary>
        /// Does nothing here, unlike Gcm.Client, which throws when the device cannot use GCM.
        /// </summary>
        public static void CheckDevice(Context context)
        {
        }

        /// <summary>
        /// Does nothing here, unlike Gcm.Client, which throws on a manifest missing GCM
        /// permissions.
        /// </summary>
        public static void CheckManifest(Context context)
        {
        }

        /// <summary>
        /// Sender ids are ignored and the callback comes before returning, not after Google replies
        /// as in Gcm.Client.
        /// </summary>
        public static void Register(Context context, params string[] senderIds)
        {
            string registrationId = Convert.ToBase64String(RandomNumberGenerator.GetBytes(48))
                .Replace('+', '-').Replace('/', '_');
            File.WriteAllText(RegistrationFile, registrationId);
            var extras = new Bundle();
            extras.PutString("registration_id", registrationId);
            Deliver(context, Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK, extras);
        }

        public static void UnRegister(Context context)
        {
            string registrationId = GetRegistrationId(context);
            File.Delete(RegistrationFile);
            var extras = new Bundle();
            extras.PutString("unregistered", registrationId);
            Deliver(context, Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK, extras);
        }

        public static bool IsRegistered(Context context)
        {
            return GetRegistrationId(context).Length > 0;
        }

        public static string GetRegistrationId(Context context)
        {
            return File.Exists(RegistrationFile) ? File.ReadAllText(RegistrationFile) : "";
        }

        /// <summary>Hands a GCM intent to the app's receiver: the [BroadcastReceiver] class of the context's assembly that derives from GcmBroadcastReceiverBase.</summary>
        internal static void Deliver(Context context, string action, Bundle extras)
        {
            var intent = new Intent(action).PutExtras(extras);
            Type receiverType = context.GetType().Assembly.GetTypes().FirstOrDefault(t =>
                t.IsDefined(typeof(BroadcastReceiverAttribute), false) && IsGcmReceiver(t));
            if (receiverType != null)
                ((BroadcastReceiver)Activator.CreateInstance(receiverType)).OnReceive(context, intent);
        }

        static bool IsGcmReceiver(Type type)
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>))
                    return true;
            }
            return false;
        }
    }
}
