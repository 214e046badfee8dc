// Stand-in for Mono.Android's application model: contexts, screens and their lifecycle, intents, services, receivers, dialogs, notifications and preferences.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.Content
{
	public enum FileCreationMode { Private }

	public class Context
	{
		// Each service's value is the name of the class that stands in for it.
		public const string ConnectivityService = "Android.Net.ConnectivityManager", LayoutInflaterService = "Android.Views.LayoutInflater", NotificationService = "Android.App.NotificationManager", VibratorService = "Android.OS.Vibrator";

		public string PackageName => Device.Manifest.Root.Attribute("package").Value;

		/// <summary>
		/// Makes a new object of the class named by the constant on each call, where Android
		/// returns the system's own service for names such as "connectivity".
		/// </summary>
		public object GetSystemService(string name) => Activator.CreateInstance(Type.GetType(name));

		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Device.Preferences.GetOrAdd(name, n => new SharedPreferences());

		public void StartActivity(Intent intent) => Device.StartActivity(intent);
	}

	public class Intent
	{
		public string Action;
		public Type Component;
		public Bundle Extras = new Bundle();

		public Intent(string action) { Action = action; }

		public Intent(Context context, Type type) { Component = type; }

		public void PutExtra(string name, string value) => Extras[name] = value;

		public string GetStringExtra(string name) => (string)Extras.Get(name);
	}

	public interface ISharedPreferences
	{
		int GetInt(string key, int defValue);
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		void PutInt(string key, int value);
		void PutString(string key, string value);
		void Clear();
		void Commit();
	}

	// A store is its own editor: each change is kept at once.
	public class SharedPreferences : ConcurrentDictionary<string, object>, ISharedPreferences, ISharedPreferencesEditor
	{
		public int GetInt(string key, int defValue) => TryGetValue(key, out object value) ? (int)value : defValue;
		public string GetString(string key, string defValue) => TryGetValue(key, out object value) ? (string)value : defValue;
		public ISharedPreferencesEditor Edit() => this;
		public void PutInt(string key, int value) => this[key] = value;
		public void PutString(string key, string value) => this[key] = value;
		public void Commit() { }
	}

	public abstract class BroadcastReceiver
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public class BroadcastReceiverAttribute : Attribute
	{
		public string Permission;
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation { Nosensor = 5 }
}

namespace Android.OS
{
	public class Bundle : Dictionary<string, object>
	{
		public ICollection<string> KeySet() => Keys;

		public object Get(string key) => TryGetValue(key, out object value) ? value : null;
	}

	public static class Process
	{
		public static int MyPid() => System.Diagnostics.Process.GetCurrentProcess().Id;

		/// <summary>
		/// Any pid other than the app's own is ignored here, whereas Android also kills other
		/// processes running under the app's user id.
		/// </summary>
		public static void KillProcess(int pid)
		{
			if (pid == MyPid())
				Device.Kill();
		}
	}

	public class Vibrator
	{
		public void Vibrate(long milliseconds) => Device.Print("vibrate: " + milliseconds);
	}
}

namespace Android.App
{
	public class ActivityAttribute : Attribute
	{
		public string Label;
		public bool MainLauncher, NoHistory;
	}

	public class ServiceAttribute : Attribute
	{
		public bool Enabled;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class IntentFilterAttribute : Attribute
	{
		public string[] Actions, Categories;

		public IntentFilterAttribute(string[] actions) { Actions = actions; }
	}

	public class Activity : Context, IDisposable
	{
		public Intent Intent;
		int process = Device.Process;
		public ScreenOrientation RequestedOrientation;
		internal View Content;

		protected virtual void OnCreate(Bundle bundle) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }

		internal void Open()
		{
			OnCreate(null);
			OnStart();
			OnResume();
		}

		internal void Close(bool destroy)
		{
			OnStop();
			if (destroy)
				OnDestroy();
		}

		public void SetContentView(int layoutResID) => Content = Device.Inflate(layoutResID);

		public View FindViewById(int id) => Content.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		/// <summary>
		/// Always queued, even when called on the UI thread, where Android runs the action at once;
		/// a queued action is dropped if the process has since been restarted.
		/// </summary>
		public void RunOnUiThread(Action action) => Device.Post(process, action);

		// Back finishes the screen, as Android's own handling does.
		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			if (e.Action == KeyEventActions.Down && e.KeyCode == Keycode.Back)
				Finish();
			return true;
		}

		// With no screen left the phone goes home.
		public void Finish()
		{
			if (Device.Screens.Remove(this))
			{
				Close(true);
				Device.Ended |= Device.Screens.Count == 0;
			}
		}

		public void Dispose() { }
	}

	public class Service : Context
	{
	}

	public class Dialog
	{
		internal string Text;

		public void Show() => Device.Print(Text);
	}

	public class AlertDialog
	{
		public class Builder
		{
			string title, message;

			public Builder(Context context) { }

			public void SetTitle(string title) => this.title = title;
			public void SetMessage(string message) => this.message = message;
			public void SetCancelable(bool cancelable) { }
			/// <summary>
			/// The handler is dropped, so the button can never run it here.
			/// </summary>
			public void SetPositiveButton(string text, EventHandler handler) { }
			public Dialog Create() => new Dialog { Text = "dialog: " + title + " | " + message };
		}
	}

	// It shows its layout and no title or message, so nothing of it is printed.
	public class ProgressDialog
	{
		public bool IsShowing;

		public ProgressDialog(Context context) { }

		public void Show() => IsShowing = true;
		public void SetCancelable(bool flag) { }
		public void SetContentView(int layoutResID) => Device.Inflate(layoutResID);
		public void Cancel() => IsShowing = false;
	}

	[Flags]
	public enum NotificationFlags { AutoCancel = 16 }

	public class Notification
	{
		internal string Text;
		internal PendingIntent Intent;
		public NotificationFlags Flags;

		public Notification(int icon, string tickerText) { }

		public void SetLatestEventInfo(Context context, string title, string text, PendingIntent intent)
		{
			Text = "notification: " + title + " | " + text;
			Intent = intent;
		}
	}

	public class NotificationManager
	{
		/// <summary>
		/// The id is ignored and only the latest notification's intent is kept, whereas Android
		/// shows one notification per id.
		/// </summary>
		public void Notify(int id, Notification notification)
		{
			Device.Notification = notification.Intent;
			Device.Print(notification.Text);
		}
	}

	public class PendingIntent
	{
		internal Intent Intent;

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, int flags) => new PendingIntent { Intent = intent };
	}
}

// Namespaces that the app only names in a using.
namespace Android.Webkit { public class WebView { } }
namespace Android.Nfc { public class NfcAdapter { } }
namespace Android.Runtime { public class JNIEnv { } }
namespace Android.Util { public class Log { } }
namespace Java.Net { public class URL { } }
