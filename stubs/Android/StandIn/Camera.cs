// Stand-in for the device's camera app: it answers MediaStore.ActionImageCapture by writing a real
// small photo (a 64x48 grey baseline JPEG) to the URI of the intent's ExtraOutput, through the
// content resolver as a camera app does, and returns Ok; without ExtraOutput it returns Canceled.
// Device.OutsideApps names Camera.TakePicture for that action.
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Provider;

namespace Android.StandIn
{
	public static class Camera
	{
		/// <summary>The URIs photos were taken into, the oldest first.</summary>
		public static IReadOnlyList<Android.Net.Uri> Photos => photos;
		static readonly List<Android.Net.Uri> photos = new List<Android.Net.Uri>();

		/// <summary>What the camera app hands back for an ActionImageCapture intent.</summary>
		public static (Result result, Intent data) TakePicture(Intent intent)
		{
			if (intent.GetParcelableExtra(MediaStore.ExtraOutput) is not Android.Net.Uri output)
				return (Result.Canceled, null);
			using (var stream = ContentResolver.Instance.OpenOutputStream(output))
				stream.Write(GreyJpeg(64, 48));
			photos.Add(output);
			return (Result.Ok, null);
		}

		/// <summary>
		/// A baseline greyscale JPEG of mid grey: every 8x8 block has DC difference 0 and no AC
		/// coefficients, so each block is two one-bit Huffman codes.
		/// </summary>
		internal static byte[] GreyJpeg(int width, int height)
		{
			var jpeg = new MemoryStream();
			void Bytes(params byte[] b) => jpeg.Write(b, 0, b.Length);
			void Segment(byte marker, params byte[] body)
			{
				Bytes(0xFF, marker, (byte)((body.Length + 2) >> 8), (byte)(body.Length + 2));
				Bytes(body);
			}
			Bytes(0xFF, 0xD8);
			Segment(0xE0, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0);
			var quant = new byte[65];
			for (int i = 1; i < quant.Length; i++)
				quant[i] = 1;
			Segment(0xDB, quant);
			Segment(0xC0, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0);
			var huffman = new byte[18];
			huffman[1] = 1;
			Segment(0xC4, huffman);
			huffman[0] = 0x10;
			Segment(0xC4, huffman);
			Segment(0xDA, 1, 1, 0, 0, 63, 0);
			int blocks = ((width + 7) / 8) * ((height + 7) / 8);
			int bits = blocks * 2;
			var data = new byte[(bits + 7) / 8];
			if (bits % 8 != 0)
				data[data.Length - 1] = (byte)(0xFF >> (bits % 8));
			Bytes(data);
			Bytes(0xFF, 0xD9);
			return jpeg.ToArray();
		}
	}
}
