// Stand-in for ZXing.Net.Mobile's scanner: the phone's camera gives the pictures and the real ZXing.Net decodes them.
using System.Drawing;
using System.Threading.Tasks;
using Android;
using Android.Content;

namespace ZXing.Mobile
{
	public class MobileBarcodeScanner
	{
		public MobileBarcodeScanner(Context context) { }

		// A picture with no code in it is passed over.
		public Task<Result> Scan()
		{
			var camera = Device.Camera;
			return Task.Run(() =>
			{
				while (true)
				{
					using (var picture = new Bitmap(camera.Take()))
					{
						Result result = new BarcodeReader().Decode(picture);
						if (result != null)
							return result;
					}
				}
			});
		}
	}
}
