// Stand-in for PushSharp.Client and the GCM push service behind it: GCM keeps the registration id in its own preferences and reaches the app only through its receiver.
using System;
using System.Linq;
using System.Threading;
using Android;
using Android.App;
using Android.Content;

namespace PushSharp.Client
{
	public static class PushClient
	{
		internal const string Gcm = "com.google.android.gcm", Receive = "com.google.android.c2dm.intent.RECEIVE", Registration = "com.google.android.c2dm.intent.REGISTRATION", Permission = "com.google.android.c2dm.permission.RECEIVE";

		public static void CheckDevice(Context context) { }

		public static void CheckManifest(Context context)
		{
			if (!Device.Manifest.Root.Elements("uses-permission").Any(p => (string)p.Attribute(Device.A + "name") == Permission))
				throw new InvalidOperationException("The manifest lacks the permission " + Permission);
		}

		// GCM makes a new registration id and broadcasts it back to the app.
		public static void Register(Context context, string[] senderIds)
		{
			var intent = new Intent(Registration);
			intent.PutExtra("registration_id", "APA91b" + Guid.NewGuid().ToString("N"));
			Device.Broadcast(intent);
		}

		public static string GetRegistrationId(Context context) => context.GetSharedPreferences(Gcm, FileCreationMode.Private).GetString("registration_id", "");
	}

	// Hands each intent to a new service on a worker thread, as an IntentService does.
	public abstract class PushHandlerBroadcastReceiverBase<T> : BroadcastReceiver where T : PushHandlerServiceBase, new()
	{
		public override void OnReceive(Context context, Intent intent) => new Thread(() => new T().Handle(intent)).Start();
	}

	public abstract class PushHandlerServiceBase : Service
	{
		public PushHandlerServiceBase(params string[] senderIds) { }

		protected abstract void OnRegistered(Context context, string registrationId);
		protected abstract void OnUnRegistered(Context context, string registrationId);
		protected abstract void OnMessage(Context context, Intent intent);
		protected abstract void OnError(Context context, string errorId);

		protected virtual bool OnRecoverableError(Context context, string errorId) => true;

		internal void Handle(Intent intent)
		{
			if (intent.Action == PushClient.Receive)
				OnMessage(this, intent);
			else if (intent.Action == PushClient.Registration)
			{
				string id = intent.GetStringExtra("registration_id");
				GetSharedPreferences(PushClient.Gcm, FileCreationMode.Private).Edit().PutString("registration_id", id);
				OnRegistered(this, id);
			}
		}
	}
}
