// Stand-in for the ZXing.Net.Mobile scanner (ZXing.Mobile, ZXing.Net.Mobile.Android): there is no
// camera, so a scan reads what the device points it at: the text the device was told to scan
// (Device.ScanText), else the barcode in the picture scan.png / scan.jpg of the device's data
// folder, decoded with ZXing.Net. With neither, the user backs out of the scanner: the scan gives
// null, as a cancelled scan does. Every permission is granted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace ZXing.Mobile
{
	public partial class MobileBarcodeScanningOptions
	{
		public List<BarcodeFormat> PossibleFormats { get; set; }
		public bool? TryHarder { get; set; }
	}

	public partial class MobileBarcodeScanner
	{
		public static void Initialize(Application application) { }

		public bool UseCustomOverlay { get; set; }
		public string TopText { get; set; }
		public string BottomText { get; set; }

		public Task<Result> Scan() => Scan(new MobileBarcodeScanningOptions());

		public Task<Result> Scan(MobileBarcodeScanningOptions options) => Task.FromResult(Read(options ?? new MobileBarcodeScanningOptions()));

		static Result Read(MobileBarcodeScanningOptions options)
		{
			var text = Android.StandIn.Device.ScanText;
			if (text != null)
			{
				Android.StandIn.Device.ScanText = null;
				return new Result(text, null, null, options.PossibleFormats?.FirstOrDefault() ?? BarcodeFormat.QR_CODE);
			}
			var picture = new[] { "scan.png", "scan.jpg" }.Select(name => Path.Combine(Android.StandIn.Device.DataDir, name)).FirstOrDefault(File.Exists);
			if (picture == null)
				return null;
			StbImageSharp.ImageResult image;
			using (var stream = File.OpenRead(picture))
				image = StbImageSharp.ImageResult.FromStream(stream, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			var reader = new BarcodeReaderGeneric();
			reader.Options.TryHarder = options.TryHarder ?? true;
			if (options.PossibleFormats != null && options.PossibleFormats.Count > 0)
				reader.Options.PossibleFormats = options.PossibleFormats;
			return reader.Decode(new RGBLuminanceSource(image.Data, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.RGBA32));
		}
	}
}

namespace ZXing.Net.Mobile.Android
{
	public static partial class PermissionsHandler
	{
		public static bool NeedsPermissionRequest(Context context) => false;
		public static Task<bool> RequestPermissionsAsync(Activity activity) => Task.FromResult(true);
		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
	}
}

namespace Android.StandIn
{
	public static partial class Device
	{
		/// <summary>The text the next scan reads, as if the camera were pointed at a code holding it.</summary>
		public static string ScanText { get; set; }
	}
}
