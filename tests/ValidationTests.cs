/*
 * Scans invoice expressions into the result screen and checks what it shows. The validation runs
 * against the local services started by the shared harness. The tests cover the parsed fields, the
 * status, how the total is formatted, and what happens when offline or when the service address
 * has no listener. Tests run one at a time, so changed environment variables and culture are
 * restored in finally blocks.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Android;
using QrSample;
using Servers;
using Xunit;

namespace Tests
{
	public class ValidationTests : PhoneTest
	{
		[Fact]
		public void FacturaShowsTheInvoiceAndTheServiceStatus()
		{
			Scan("buttonMe", Known);
			Assert.Equal("Vigente", Field("resulttext5"));
			Assert.Equal("AAA010101AAA", Field("resulttext"));
			Assert.Equal("XAXX010101000", Field("resulttext2"));
			Assert.Equal("$1,234.50", Field("resulttext3"));
			Assert.Equal("ad662d33-6934-459c-a128-bdf0393e0f44", Field("resulttext4"));
			Scan("buttonC", "Hola");
			// Reads the private progress dialog by reflection. A second scan, of text that is not
			// an expression, must still end with the dialog hidden.
			var pd = (Android.App.ProgressDialog)typeof(Factura).GetField("pd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Device.Shown);
			Until(() => !pd.IsShowing);
		}

		[Fact]
		public void TotalIsFormattedAsJavaDoesWhateverTheCulture()
		{
			// Sets the culture on the device thread to one with comma decimals. The expected
			// totals use dot decimals and comma grouping, so the format must not follow the
			// current culture.
			Device.Invoke(() => Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE"));
			try
			{
				string button = "buttonMe";
				// Leading and trailing zeros drop and two decimals remain: 0001234567.125000 shows
				// $1,234,567.12, 999.995 shows $1,000.00 and 0.5 shows $0.50.
				foreach (var (tt, shown) in new[] { ("0001234567.125000", "$1,234,567.12"), ("999.995", "$1,000.00"), ("0.5", "$0.50") })
				{
					Scan(button, "?re=ZZZ010101ZZZ&rr=XAXX010101000&tt=" + tt + "&id=00000000-0000-0000-0000-000000000000");
					Assert.Equal(shown, Field("resulttext3"));
					// This expression is unknown to the local service, so it answers not found.
					Assert.Equal("No Encontrado", Field("resulttext5"));
					// Later scans start from the result screen's own scan button.
					button = "buttonC";
				}
			}
			finally
			{
				Device.Invoke(() => Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture);
			}
		}

		[Fact]
		public void OfflineShowsNoConnection()
		{
			Device.Command("offline");
			Scan("buttonMe", Known);
			Wait("toast: NO CUENTA CON CONEXION DE DATOS");
		}

		[Fact]
		public void ServiceDownShowsTheErrorAndNoStatus()
		{
			string url = Environment.GetEnvironmentVariable("CONSULTAQR_URL");
			// A port freed just now has no listener, so the validation call fails.
			Environment.SetEnvironmentVariable("CONSULTAQR_URL", "http://127.0.0.1:" + FreePort() + "/ConsultaCFDIService.svc");
			try
			{
				Scan("buttonMe", Known);
				Wait("toast: ");
				Device.Command("screen");
				// After the failure the status field stays empty.
				Assert.Equal("resulttext5:", Wait("resulttext5"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("CONSULTAQR_URL", url);
			}
		}

		// Main registers with GCM once: Factura's Suscribe gets no new id while GCM's is cleared.
		[Fact]
		public void MainRegistersWithGcmOnceAndTheFirstValidationSendsTheId()
		{
			string id = GcmId();
			var gcm = Device.Preferences["com.google.android.gcm"];
			App.Clear();
			int kept = Program.Kept.Count;
			// While GCM's stored id is empty, a validation must add no entry to the registration
			// service.
			gcm.Clear();
			try
			{
				Scan("buttonMe", Known);
				Field("resulttext5");
			}
			finally
			{
				// Restored before the next scan so that scan can send the id.
				gcm["registration_id"] = id;
			}
			Assert.Equal(kept, Program.Kept.Count);
			Scan("buttonC", Known);
			Until(() => App.GetInt("reg", 0) == 1);
			// Exactly one entry is kept: the GCM id followed by 1.
			Assert.Equal(new[] { id + " 1" }, Program.Kept.GetRange(kept, Program.Kept.Count - kept));
			Scan("buttonC", Known);
			Field("resulttext5");
			// Once reg is 1, a further validation adds no entry.
			Assert.Equal(kept + 1, Program.Kept.Count);
		}

		[Fact]
		public void FacturaButtonsScanAgainOrEndTheApp()
		{
			Scan("buttonMe", Known);
			// Back from the result screen returns to the scanner, which still accepts a code.
			Device.Command("back");
			Wait("screen: Lector de QR");
			Camera(Known);
			Wait("screen: Resultado de la validacion");
			Device.Command("tap buttonC2");
			Wait("exit");
		}
	}
}
