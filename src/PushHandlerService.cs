/*
 * Receives pushed messages and forwards them to the app. Its static fields are shared by all
 * activities: a Subject holding the current observer, a flag for whether GCM registration was
 * started, and the type of the last subscribing activity. Activities call Suscribe when they
 * start. OnMessage reads the "price" extra, posts a notification that opens Notify, saves the text
 * as "last_msg" and hands it to the Subject.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using PushSharp.Client;

namespace QrSample
{
    [Service(Enabled=true)]
    public class PushHandlerService : PushHandlerServiceBase
    {
        static Subject s = new Subject();
        /// <summary>
        /// Set by the first Suscribe, so registration with GCM runs once per process; IsActivity
        /// also rewrites it from act.
        /// </summary>
        static bool isReg = false;
        static Type act = null;
        public PushHandlerService()
            : base(PushHandlerBroadcastReceiver.SENDER_IDS)
        {
        }

        public static Boolean IsActivity(){
            isReg = false;
            if (act != null)
            {
                isReg = true;
            }
            return isReg;
        }

        public static Type GetActivity(){
            return act;
        }

        public static void Suscribe(Context obj)
        {
            // Clearing first leaves only the newest subscriber registered.
            s.Clear();
			s.Register(obj as IObserver);
            if (!isReg)
            {
				PushClient.CheckDevice(obj);
				PushClient.CheckManifest(obj);
				PushClient.Register(obj, PushHandlerBroadcastReceiver.SENDER_IDS);
                isReg = true;
            }
            act = obj.GetType();
        }

		public static void UnSuscribe(Context obj)
		{
            s.Unregister(obj as IObserver);
		}


        protected override void OnRegistered(Context context, string registrationId)
        {
        }

        protected override void OnUnRegistered(Context context, string registrationId)
        {
        }

        protected override void OnMessage(Context context, Intent intent)
        {
            try
            {
                StringBuilder x = new StringBuilder();

                if (intent != null)
                {
                    if (intent.Extras != null)
                    {
                        // The loop runs at most once, so it acts only as a check that the extras
                        // are not empty. It then reads "price" whatever the first key is, and a
                        // missing "price" makes ToString fail on null, which lands in the empty
                        // catch so nothing is shown.
                        foreach (String key in intent.Extras.KeySet())
                        {
                            x.AppendLine(intent.Extras.Get("price").ToString());
                            break;
                        }
                    }
                }

                // Empty when there is no intent or there are no extras; the notification is still
                // posted.
                string rt = x.ToString();

                createNotification("Factura Light dice:", rt);
                // This is the same preferences file the activities open with their package name,
                // which is how Notify finds "last_msg".
                Android.Content.ISharedPreferences prefs = this.GetSharedPreferences(context.PackageName, FileCreationMode.Private);
                Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
                editor.PutString("last_msg", rt);
                editor.Commit();
                s.Notify(rt);
            }
            catch
            {
            }
        }


        protected override bool OnRecoverableError(Context context, string errorId)
        {
            return base.OnRecoverableError(context, errorId);
        }

        protected override void OnError(Context context, string errorId)
        {
        }

        private void createNotification(string title, string desc)
        {
            // Get the notification manager
            Android.App.NotificationManager notificationManager = GetSystemService(Context.NotificationService) as Android.App.NotificationManager;

			// Instantiate the notification
			Notification notification = new Notification(QrSample.Resource.Drawable.icon, title);

			Intent i = new Intent(this, typeof(Notify));
			
          // Request code 0 and notification id 0 are fixed, so each new message replaces the
          // previous notification.
          var pendingIntent = PendingIntent.GetActivity(this, 0, i, 0);
            notification.SetLatestEventInfo(this, title, desc,
                           pendingIntent);
			notification.Flags = NotificationFlags.AutoCancel;
			notificationManager.Notify(0, notification);        // Auto cancel will remove it when the notification is clicked

			MediaPlayer mediaPlayer = MediaPlayer.Create(this, Resource.Raw.notify);
			mediaPlayer.Completion += delegate { mediaPlayer.Release(); };
			mediaPlayer.Start();

			Vibrator v = (Vibrator)this.GetSystemService(Context.VibratorService);
			// Vibrate for 1000 milliseconds
			v.Vibrate(1000);


            
        }
    }
}
