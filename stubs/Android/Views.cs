// Stand-in for Mono.Android's views and widgets, keys, colours, sound and network state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Views
{
	public class View
	{
		public int Id;
		internal int Background;
		internal List<View> Children = new List<View>();

		public event EventHandler Click;

		public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

		public void SetBackgroundResource(int resid) => Background = resid;

		public View FindViewById(int id) => Id == id ? this : Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
	}

	public class ViewGroup : View
	{
	}

	public class LayoutInflater
	{
		/// <summary>
		/// Root and attachToRoot are ignored, so the view is never attached to the given parent.
		/// </summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Device.Inflate(resource);
	}

	public enum KeyEventActions { Down, Up }

	public enum Keycode { Back = 4 }

	public class KeyEvent
	{
		public KeyEventActions Action;
		public Keycode KeyCode;
	}
}

namespace Android.Widget
{
	public class LinearLayout : ViewGroup
	{
	}

	public class TextView : View
	{
		public string Text;

		public void SetTextColor(Color color) { }
	}

	public class Button : TextView
	{
	}

	public class ListView : ViewGroup
	{
		public BaseAdapter Adapter;
		public object Divider;

		public int Count => Adapter.Count;

		public void SetSelection(int position) { }
	}

	public abstract class BaseAdapter
	{
		public abstract int Count { get; }

		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}

	public abstract class ArrayAdapter<T> : BaseAdapter
	{
		List<T> items = new List<T>();
		public Context Context;

		public ArrayAdapter(Context context, int textViewResourceId) { Context = context; }

		public void Add(T item) => items.Add(item);

		public override int Count => items.Count;
	}

	public enum ToastLength { Short, Long }

	public class Toast
	{
		string text;

		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

		public void Show() => Device.Print("toast: " + text);
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		public static Color White;
	}
}

namespace Android.Media
{
	public class MediaPlayer
	{
		string name;

		public event EventHandler Completion;

		// Null where the app holds no such raw resource.
		public static MediaPlayer Create(Context context, int resid)
		{
			string name = Device.Name("Raw", resid);
			return Device.App.GetManifestResourceNames().Any(n => n.StartsWith(name + ".")) ? new MediaPlayer { name = name } : null;
		}

		/// <summary>
		/// Completion fires at once, inside Start, where Android raises it after playback ends.
		/// </summary>
		public void Start() { Device.Print("sound: " + name); Completion?.Invoke(this, EventArgs.Empty); }

		public void Release() { }
	}
}

namespace Android.Net
{
	public class ConnectivityManager
	{
		public NetworkInfo ActiveNetworkInfo => Device.Online ? new NetworkInfo() : null;
	}

	public class NetworkInfo
	{
		public bool IsConnected => true;
	}
}
