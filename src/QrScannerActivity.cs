using Android.App;
using Android.Content;
using Android.OS;
using ZXing.Mobile;

namespace QrSample
{
	/// <summary>
	/// Scans the QR printed on an invoice and opens Factura with its text in the "expresion" extra.
	/// </summary>
	[Activity(Label = "Lector de QR", NoHistory = true)]
	public class QrScannerActivity : Activity
	{
		protected override async void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			MobileBarcodeScanner scanner = new MobileBarcodeScanner(this);
			ZXing.Result result = await scanner.Scan();
			if (result != null)
			{
				Intent myIntent = new Intent(this, typeof(Factura));
				myIntent.PutExtra("expresion", result.Text);
				this.StartActivity(myIntent);
			}
		}
	}
}
