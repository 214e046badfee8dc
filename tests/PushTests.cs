/*
 * Checks where a pushed message goes. The phone posts a notification and the text is stored in the
 * app's preferences. A dialog also appears on a listening screen, until that screen unsubscribes.
 * Each test starts from a freshly opened main screen.
 */
using Android;
using QrSample;
using Xunit;

namespace Tests
{
	public class PushTests : PhoneTest
	{
		[Fact]
		public void PushNotifiesStoresAndAlertsMain()
		{
			Device.Command("push Hola");
			Wait("notification: Factura Light dice: | Hola");
			Wait("sound: notify");
			Wait("vibrate: 1000");
			Wait("dialog: Factura Light dice: | Hola");
			Wait("sound: notify");
			Assert.Equal("Hola", App.GetString("last_msg", null).Trim());
		}

		[Fact]
		public void PushAlertsFacturaUntilItUnsubscribes()
		{
			Scan("buttonMe", Known);
			Device.Command("push uno");
			Wait("dialog: Factura Light dice: | uno");
			// From here on, the result screen gets no dialog, so the next push only notifies.
			PushHandlerService.UnSuscribe(Device.Shown);
			Device.Command("push dos");
			Wait("notification: Factura Light dice: | dos");
			Assert.False(Printed("dialog:"));
		}

		[Fact]
		public void MessageWithoutPriceIsDropped()
		{
			// Cleared first so that a leftover message cannot pass the null check below.
			App.Clear();
			Device.Push(null);
			Assert.False(Printed("notification:"));
			Assert.Null(App.GetString("last_msg", null));
		}

		[Fact]
		public void NotificationOpensTheMessageAndItsButtonClearsTheApp()
		{
			Device.Command("push Hola");
			Wait("dialog: Factura Light dice: | Hola");
			// Set so that the final check shows the message button clears every stored preference,
			// not only the message.
			App.PutInt("reg", 1);
			Device.Command("notification");
			Wait("screen: Notificacion");
			Wait("sound: ring");
			Device.Command("screen");
			Wait("row 0 comment: Hola on bubble_b");
			Device.Command("back");
			// Back on the message screen closes it and leaves no screen open.
			Assert.Empty(Device.Screens);
			Device.Command("notification");
			Device.Command("tap msg_back");
			Wait("exit");
			Assert.Empty(App);
		}
	}
}
