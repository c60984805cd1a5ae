// Stand-in for SiliCompressor (Iceteck.SiliCompressorrLib): "compressing" copies the image or video
// into the destination folder under a new name and hands back that path, as the library does; the
// bytes are not re-encoded.
using System;
using System.IO;
using Android.Content;

namespace Iceteck.SiliCompressorrLib
{
	public partial class SiliCompressor : Java.Lang.Object
	{
		readonly Context context;
		SiliCompressor(Context context) { this.context = context; }

		public static SiliCompressor With(Context context) => new SiliCompressor(context);

		static string LocalPath(string uriOrPath) => uriOrPath.StartsWith("file://") ? Android.Net.Uri.Parse(uriOrPath).Path : uriOrPath;

		static string CopyTo(string source, string folder, string prefix, string extension)
		{
			Directory.CreateDirectory(folder);
			var destination = Path.Combine(folder, prefix + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + extension);
			File.Copy(source, destination, true);
			return destination;
		}

		/// <summary>The image copied into the destination folder; the source is deleted when asked.</summary>
		public string Compress(string imageUri, Java.IO.File destination, bool deleteSourceImage)
		{
			var source = LocalPath(imageUri);
			var result = CopyTo(source, destination.AbsolutePath, "IMG_", ".jpg");
			if (deleteSourceImage)
				File.Delete(source);
			return result;
		}

		/// <summary>The video copied into the destination folder.</summary>
		public string CompressVideo(string videoFilePath, string destinationDir) =>
			CopyTo(LocalPath(videoFilePath), destinationDir, "VIDEO_", ".mp4");
	}
}
