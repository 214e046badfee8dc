using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android;
using Android.Content;
using QrSample;
using Xunit;
using ZXing;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Each test opens the app anew on the one phone, online, with both services on a free port of this machine.
	public abstract class PhoneTest
	{
		protected const string Known = "?re=AAA010101AAA&rr=XAXX010101000&tt=0000001234.500000&id=ad662d33-6934-459c-a128-bdf0393e0f44";
		int mark;

		static PhoneTest()
		{
			int port = FreePort();
			string url = "http://127.0.0.1:" + port;
			Servers.Program.Start(port);
			Environment.SetEnvironmentVariable("CONSULTAQR_URL", url + "/ConsultaCFDIService.svc");
			Environment.SetEnvironmentVariable("REGISTRO_URL", url + "/registro.asmx");
		}

		protected PhoneTest()
		{
			Device.Command("online");
			lock (Device.Lines)
				mark = Device.Lines.Count;
			Device.Start(typeof(Main).Assembly);
		}

		protected static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		protected static SharedPreferences App => Device.Preferences.GetOrAdd("QrSample.QrSample", n => new SharedPreferences());

		// The next printed line that starts with the prefix; later waits read on after it.
		protected string Wait(string prefix)
		{
			for (int tries = 0; tries < 300; tries++, Thread.Sleep(50))
				lock (Device.Lines)
					for (int i = mark; i < Device.Lines.Count; i++)
						if (Device.Lines[i].StartsWith(prefix))
						{
							mark = i + 1;
							return Device.Lines[i];
						}
			throw new TimeoutException("no line " + prefix);
		}

		// Whether a line that starts with the prefix comes within half a second.
		protected bool Printed(string prefix)
		{
			Thread.Sleep(500);
			lock (Device.Lines)
				return Device.Lines.Skip(mark).Any(l => l.StartsWith(prefix));
		}

		protected static void Until(Func<bool> condition)
		{
			bool done = false;
			for (int tries = 0; tries < 100 && !(done = condition()); tries++)
				Thread.Sleep(100);
			Assert.True(done);
		}

		// Shows the camera a QR of the text, or a picture without one for null.
		protected static void Camera(string text)
		{
			string path = Path.GetTempFileName();
			(text == null ? new Bitmap(200, 200) : new BarcodeWriter { Format = BarcodeFormat.QR_CODE }.Write(text)).Save(path, ImageFormat.Png);
			Device.Command("camera " + path);
		}

		// From a screen with that button: scans the expression and waits for Factura.
		protected void Scan(string button, string expression)
		{
			Device.Command("tap " + button);
			Camera(expression);
			Wait("screen: Resultado de la validacion");
		}

		// The text of a view on the screen shown, once it has one.
		protected string Field(string id)
		{
			string text = null;
			Until(() =>
			{
				Device.Command("screen");
				return (text = Wait(id + ":").Substring(id.Length + 1).Trim()) != "";
			});
			return text;
		}

		protected static string GcmId()
		{
			string id = null;
			Until(() => (id = PushSharp.Client.PushClient.GetRegistrationId(new Context())) != "");
			return id;
		}
	}
}
