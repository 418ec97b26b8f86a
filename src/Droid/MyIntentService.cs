/*
 * Receives push-service callbacks: registration and unregistration pass the id to the API client,
 * errors are logged, and each incoming message signs in with the stored login and fetches
 * cancelled classes. If any changed since the last check, it posts a status-bar notice that opens
 * MainActivity. The overrides are synchronous, so each async step goes through
 * AsyncHelpers.RunSync. The last-check time lives in App.Database.Settings and is shared between
 * messages.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Gcm.Client;
using USOSApiProxy;
using miriLio.Droid;
using miriLio;
using Android.Graphics;
using Android.Media;
using Android.Support.V4.App;

namespace miriLio.Droid
{
	[Service]
	public class MyIntentService : GcmServiceBase
	{
		public MyIntentService() : base(DroidBroadcastReceiver.SENDER_IDS)
		{
		}

		protected override void OnRegistered(Context context, string registrationId)
		{
			miriLio.Helpers.AsyncHelpers.RunSync(() => Register(registrationId));
		}

		protected override void OnUnRegistered(Context context, string registrationId)
		{
			miriLio.Helpers.AsyncHelpers.RunSync(() => UnRegister(registrationId));
		}

		protected override void OnMessage(Context context, Intent intent)
		{
			miriLio.Helpers.AsyncHelpers.RunSync(() => CheckMessage(context, intent));
		}

		protected override bool OnRecoverableError(Context context, string errorId)
		{
			miriLio.Helpers.AsyncHelpers.RunSync(() => miriLio.Helpers.Logger.TraceError("Recoverable error occured: " + errorId));
			// Logs first, then lets the base class decide whether the error may be retried.
			return base.OnRecoverableError(context, errorId);
		}

		protected override void OnError(Context context, string errorId)
		{
			miriLio.Helpers.AsyncHelpers.RunSync(() => miriLio.Helpers.Logger.TraceError("Error occured: " + errorId));
		}
		
		protected async Task Register(string registrationId)
		{		
			await App.api.RegisterGCM(registrationId);
		}

		protected async Task UnRegister(string registrationId)
		{			
			await App.api.UnRegisterGCM(registrationId);
		}

		/// <summary>
		/// A fixed id makes each new notice replace the one already shown instead of adding
		/// another.
		/// </summary>
		private static readonly int CancelledClassesNotificationId = 1229;

		protected async Task CheckMessage(Context context, Intent intent)
		{
			try
			{
				// Without remembered credentials there is nothing to sign in with, so the message
				// is dropped.
				if (App.Database.Settings.IsRemembered)
				{
					bool ok = await App.api.SignIn(App.Database.Settings.Login, App.Database.Settings.Password);
					if (ok)
					{
						var result = await App.api.GetCancelledClasses(App.GetDate, null, true);
						// With LastCCDate at 10:00, a class updated at 10:30 counts, while one
						// updated at 9:00 or with no update time does not.
						var changed = result.Where(c => c.updated_at != null && c.updated_at > App.Database.Settings.LastCCDate).ToList();
						// The check time is saved before the empty test, so it moves forward even
						// when nothing is posted.
						App.Database.Settings.LastCCDate = DateTime.Now;
						App.Database.SaveSettings();
						// Only classes changed since the last check are news: without any, nothing is posted.
						if (changed.Count == 0)
							return;

						// Text sent with the message wins, and the Polish defaults cover messages
						// without msg or title extras.
						var msg = intent.Extras.ContainsKey("msg") ? intent.Extras.GetString("msg") : "Nastąpiły zmiany w planie zajęć";
						var title = intent.Extras.ContainsKey("title") ? intent.Extras.GetString("title") : "Zmiany w planie zajęć";

						var chatIntent = new Intent(this,
						     typeof(MainActivity));

						var bundle = new Bundle();
						bundle.PutInt("count", 1);
						chatIntent.PutExtras(bundle);
						
						var stackBuilder = Android.Support.V4.App.TaskStackBuilder.Create(this);
						// The parent stack gives the opened MainActivity its declared parents, so
						// Back leads through them.
						stackBuilder.AddParentStack(Java.Lang.Class.FromType(typeof(MainActivity)));
						stackBuilder.AddNextIntent(chatIntent);


						// UpdateCurrent keeps one pending intent and refreshes its extras on each
						// notice.
						var pendingIntent = stackBuilder.GetPendingIntent(0, (int)PendingIntentFlags.UpdateCurrent);
						
						NotificationCompat.Builder builder = new NotificationCompat.Builder(this)
							.SetAutoCancel(true)
							.SetContentIntent(pendingIntent)
							.SetContentTitle(title)
							.SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))
							.SetNumber(1)
							.SetSmallIcon(Resource.Drawable.odwolane_dark)
							.SetContentText(msg); 
						
						var notificationManager = (NotificationManager)GetSystemService(NotificationService);
						notificationManager.Notify(CancelledClassesNotificationId, builder.Build());
					}
				}
			}
			catch (Exception exc)
			{
				// Any failure from sign-in to posting is only logged and does not leave the
				// service.
				await Helpers.Logger.TraceError("Cannot get info / show push-up: {0}", exc, exc.Message);
			}
		}
	}
}
