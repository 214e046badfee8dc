/*
 * Drives the app's first screens through the shared phone harness. Each test starts with the app
 * freshly opened, sends device commands and waits for the lines the phone prints, in order.
 */
using Android;
using Xunit;

namespace Tests
{
	public class AppTests : PhoneTest
	{
		[Fact]
		public void MainOpensWithItsButton()
		{
			Wait("screen: Validador de Facturas");
			Device.Command("screen");
			Wait("buttonMe: Escanear factura");
		}

		[Fact]
		public void BackOnMainEndsTheApp()
		{
			Device.Command("back");
			Wait("exit");
			Assert.Empty(Device.Screens);
		}

		[Fact]
		public void ScannerPassesOverAPictureWithoutQrAndOpensFacturaWithTheText()
		{
			Device.Command("tap buttonMe");
			Wait("screen: Lector de QR");
			Camera(null);
			// A picture without a code must not move to any screen. Printed gives it half a second
			// to do so.
			Assert.False(Printed("screen:"));
			Camera(Known);
			Wait("screen: Resultado de la validacion");
			// The scanned text reaches the result screen unchanged, as its intent extra.
			Assert.Equal(Known, Device.Shown.Intent.GetStringExtra("expresion"));
		}
	}
}
