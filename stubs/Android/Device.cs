// Stand-in for the phone itself: its UI thread, screens, stores, camera and network, the typed commands, and what a person would see or hear.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
	public static class Device
	{
		static BlockingCollection<Action> queue = new BlockingCollection<Action>();
		public static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
		public static Assembly App;
		public static XDocument Manifest;
		public static List<Activity> Screens = new List<Activity>();
		public static List<string> Lines = new List<string>();
		public static BlockingCollection<string> Camera;
		public static ConcurrentDictionary<string, SharedPreferences> Preferences = new ConcurrentDictionary<string, SharedPreferences>();
		public static PendingIntent Notification;
		public static bool Online = true, Ended;
		// The app's process: what a process that has ended left running never reaches the UI.
		internal static int Process;

		static Device()
		{
			new Thread(() =>
			{
				foreach (Action action in queue.GetConsumingEnumerable())
				{
					try { action(); }
					catch (Exception e) { Print("error: " + e.Message); }
				}
			}) { IsBackground = true }.Start();
		}

		class UiContext : SynchronizationContext
		{
			int process = Process;

			public override void Post(SendOrPostCallback d, object state) => Device.Post(process, () => d(state));
		}

		public static void Post(Action action) => queue.Add(action);

		internal static void Post(int process, Action action) => Post(() =>
		{
			if (process == Process)
				action();
		});

		public static void Invoke(Action action)
		{
			var done = new ManualResetEventSlim();
			Post(() => { try { action(); } finally { done.Set(); } });
			done.Wait();
		}

		public static void Print(string line)
		{
			line = line.TrimEnd();
			lock (Lines) Lines.Add(line);
			Console.WriteLine(line);
		}

		// Opens the app's MainLauncher screen, as a tap on its icon does; whatever ran before is gone.
		public static void Start(Assembly app)
		{
			App = app;
			Manifest = XDocument.Load(app.GetManifestResourceStream("AndroidManifest.xml"));
			Camera = new BlockingCollection<string>();
			Ended = false;
			Invoke(() =>
			{
				Screens.Clear();
				Process++;
				SynchronizationContext.SetSynchronizationContext(new UiContext());
				StartActivity(new Intent(null, app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
			});
		}

		public static Activity Shown => Screens.LastOrDefault();

		/// <summary>
		/// The new screen is created and opened inside this call, before the old one is stopped;
		/// Android's StartActivity returns first and opens the new screen later.
		/// </summary>
		public static void StartActivity(Intent intent)
		{
			Activity before = Shown, activity = (Activity)Activator.CreateInstance(intent.Component);
			activity.Intent = intent;
			Screens.Add(activity);
			Print("screen: " + Info(activity).Label);
			activity.Open();
			if (before != null)
			{
				bool noHistory = Info(before).NoHistory;
				if (noHistory)
					Screens.Remove(before);
				before.Close(noHistory);
			}
		}

		static ActivityAttribute Info(Activity activity) => activity.GetType().GetCustomAttribute<ActivityAttribute>();

		public static void Kill()
		{
			Screens.Clear();
			Process++;
			Ended = true;
			Print("exit");
		}

		/// <summary>
		/// Receivers get a null context and the permission on their attribute is not checked,
		/// whereas Android passes a Context and enforces it.
		/// </summary>
		public static void Broadcast(Intent intent) => Post(() =>
		{
			foreach (Type type in App.GetTypes().Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
				((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(null, intent);
		});

		// GCM delivers a message; a null price leaves that extra out.
		public static void Push(string price)
		{
			var intent = new Intent(PushSharp.Client.PushClient.Receive);
			intent.PutExtra("collapse_key", "do_not_collapse");
			if (price != null)
				intent.PutExtra("price", price);
			Broadcast(intent);
		}

		public static Type R(string kind) => App.GetTypes().First(t => t.Name == "Resource").GetNestedType(kind);

		public static int Id(string name) => (int)R("Id").GetField(name).GetValue(null);

		public static string Name(string kind, int id) => R(kind).GetFields().First(f => (int)f.GetValue(null) == id).Name;

		public static View Inflate(int layout) => Build(XDocument.Load(App.GetManifestResourceStream(Name("Layout", layout) + ".axml")).Root);

		/// <summary>
		/// Only android:id and android:text are read, into widget classes of this stub; every other
		/// attribute in the layout is ignored, whereas Android's inflater applies them.
		/// </summary>
		static View Build(XElement element)
		{
			var view = (View)Activator.CreateInstance(typeof(Device).Assembly.GetType("Android.Widget." + element.Name.LocalName));
			string id = (string)element.Attribute(A + "id");
			if (id != null)
				view.Id = Id(id.Substring(id.IndexOf('/') + 1));
			if (view is TextView text)
				text.Text = (string)element.Attribute(A + "text");
			foreach (XElement child in element.Elements())
				view.Children.Add(Build(child));
			return view;
		}

		static void Dump(View view, string prefix)
		{
			if (view.Id != 0)
				Print(prefix + Name("Id", view.Id) + ": " + (view as TextView)?.Text?.Trim() + (view.Background != 0 ? " on " + Name("Drawable", view.Background) : ""));
			foreach (View child in view.Children)
				Dump(child, prefix);
			var list = view as ListView;
			for (int i = 0; list != null && i < list.Count; i++)
				Dump(list.Adapter.GetView(i, null, list), "row " + i + " ");
		}

		public static void Command(string line)
		{
			string word = line.Split(' ')[0], arg = line.Substring(word.Length).Trim();
			switch (word)
			{
				case "tap": Invoke(() => Shown.FindViewById(Id(arg)).PerformClick()); break;
				case "back": Invoke(() => Shown.DispatchKeyEvent(new KeyEvent { Action = KeyEventActions.Down, KeyCode = Keycode.Back })); break;
				case "camera": Camera.Add(arg); break;
				case "offline": Online = false; break;
				case "online": Online = true; break;
				case "push": Push(arg); break;
				case "notification": Invoke(() => StartActivity(Notification.Intent)); break;
				case "screen": Invoke(() => { Print("label: " + Info(Shown).Label); Dump(Shown.Content ?? new View(), ""); }); break;
				default: Print("unknown: " + line); break;
			}
		}
	}
}
