/*
 * Shows the last pushed message, read from preferences under "last_msg", as a bubble in a list,
 * and plays a ring sound each time the activity starts. Its button wipes all of the app's
 * preferences and ends the process.
 */
using System;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Media;

namespace QrSample
{
	[Activity(Label = "Notificacion", NoHistory = true)]	
    public class Notify : Activity
    {
        DiscussArrayAdapter adapter;
        ListView lv;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.SetContentView(Resource.Layout.Notificacion);
            lv = (ListView)FindViewById(Resource.Id.msgview);
            // Created empty here; each OnStart appends one more bubble to it.
            adapter = new DiscussArrayAdapter(this, Resource.Layout.RightComment);
            lv.Adapter = adapter;
            lv.Divider = null;

			Button button = FindViewById<Button>(Resource.Id.msg_back);
			button.SetTextColor(Color.White);
			button.Click += clearAndExit;
		}

		protected override void OnStart()
		{
			base.OnStart();
			Google.Analytics.Tracking.EasyTracker.GetInstance(this).ActivityStart(this);
			Google.Analytics.Tracking.GAServiceManager.Instance.SetLocalDispatchPeriod(5);

			Thread conthread = new Thread(() =>
			{
				// The thread only posts the work back to the UI thread, where the adapter and list
				// view must be touched.
				RunOnUiThread(() =>
				{
					try
					{
						Android.Content.ISharedPreferences prefs = this.GetSharedPreferences(this.PackageName, FileCreationMode.Private);
						// false selects bubble_b; with nothing stored, the bubble is empty.
						adapter.Add(new OneComment(false, prefs.GetString("last_msg", "")));
						// Scrolls to the newest row.
						lv.SetSelection(lv.Count - 1);
						MediaPlayer mediaPlayer = MediaPlayer.Create(this, Resource.Raw.ring);
						mediaPlayer.Start();
					}
					catch
					{
					}
				});
			});
			conthread.IsBackground = true;
			conthread.Start();
		}
		protected override void OnStop()
		{
			base.OnStop();
			Google.Analytics.Tracking.EasyTracker.GetInstance(this).ActivityStop(this);
		}

		protected override void OnResume()
		{
			base.OnResume();
		}

		/// <summary>
		/// Every key, Back included, is left to default handling.
		/// </summary>
		public override bool DispatchKeyEvent(KeyEvent e)
		{
			return base.DispatchKeyEvent(e);
		}
		private void clearAndExit(object sender, EventArgs eventArgs)
		{
			OnDestroy();
			Android.Content.ISharedPreferences prefs = this.GetSharedPreferences(this.PackageName, FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			// Clearing removes "reg" as well as "last_msg", so the next successful query in
			// Factura sends the registration id again.
			editor.Clear();
			editor.Commit();
			int procId = Android.OS.Process.MyPid();
			Android.OS.Process.KillProcess(procId);
			Finish();
		}

    }
}
