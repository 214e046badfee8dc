/*
 * Launcher screen whose one button opens the QR scanner. Each OnStart subscribes this activity to
 * push messages and starts analytics tracking. OnMessage shows each pushed message as a dialog
 * with a sound, and Back ends the process.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Android.Content;
using Android.Net;
using Android.Media;
using PushSharp.Client;

namespace QrSample
{
    [Activity(Label = "Validador de Facturas", MainLauncher = true, NoHistory = true)]
    public class Main : Activity, IObserver
    {
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.SetContentView(Resource.Layout.Facturas);

			this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Nosensor;

			Button button = FindViewById<Button>(Resource.Id.buttonMe);
			button.SetTextColor(Color.White);
			button.Click += scan;
		}

		protected override void OnStart()
		{
			base.OnStart();
			// Suscribe clears earlier observers, so after this call only this activity receives
			// pushed messages.
			PushHandlerService.Suscribe(this);
			Google.Analytics.Tracking.EasyTracker.GetInstance(this).ActivityStart(this);
			Google.Analytics.Tracking.GAServiceManager.Instance.SetLocalDispatchPeriod(5);
		}

		protected override void OnStop()
		{
			base.OnStop();
			Google.Analytics.Tracking.EasyTracker.GetInstance(this).ActivityStop(this);
		}

        private void scan(object sender, EventArgs eventArgs)
        {
			Intent myIntent = new Intent(this, typeof(QrScannerActivity));
			this.StartActivity(myIntent);
        }

		protected override void OnResume()
		{
			base.OnResume();
		}

		public override bool DispatchKeyEvent(KeyEvent e)
		{
			// Back runs the base teardown and kills the process; returning true for every key
			// leaves no key to default handling.
			if (e.Action == KeyEventActions.Down && e.KeyCode == Keycode.Back)
			{
				base.OnDestroy();
				int procId = Android.OS.Process.MyPid();
				Android.OS.Process.KillProcess(procId);
				Finish();
			}
			return true;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Dispose();
		}

		public void OnMessage(string msg)
		{
			// Posted to the UI thread because the push service may call this from another thread;
			// the player releases itself when the sound is done.
			RunOnUiThread(() =>
			{
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Factura Light dice:");
				alert.SetMessage(msg);
                alert.SetCancelable(false);
                alert.SetPositiveButton("ACEPTAR", (senderAlert, args) => {
				});
				Dialog d = alert.Create();
				d.Show();

				MediaPlayer mediaPlayer = MediaPlayer.Create(this, Resource.Raw.notify);
				mediaPlayer.Completion += delegate { mediaPlayer.Release(); };
				mediaPlayer.Start();
			});
		}

	}
}
