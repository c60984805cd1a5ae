using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Widget;
using Welvozo.MatisseLib;
using Welvozo.MatisseLib.Engines;

namespace Welvozo.MatisseLib.Example
{
	/// <summary>An activity that opens the image picker and keeps what it hands back.</summary>
	public class ExampleActivity : Activity
	{
		/// <summary>
		/// OnActivityResult ignores results that carry any other request code.
		/// </summary>
		public const int RequestCode = 101;
		public readonly ThumbnailEngine Engine = new ThumbnailEngine();
		public Result? ResultCode;
		public Intent Data;
		public IList<Android.Net.Uri> Picked;

		public void Pick(int maxSelectable)
		{
			// Any MIME type may be picked, up to maxSelectable items, with thumbnails drawn
			// through Engine.
			Matisse.From(this).Choose(MimeType.OfAll()).MaxSelectable(maxSelectable).ImageEngine(Engine).ForResult(RequestCode);
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (requestCode != RequestCode)
				return;
			ResultCode = resultCode;
			Data = data;
			// Picked changes only on Ok, so a cancel after an earlier pick keeps the earlier list
			// and prints it.
			if (resultCode == Result.Ok)
				Picked = Matisse.ObtainResult(data);
			Console.WriteLine("OnActivityResult " + resultCode + (Picked == null ? "" : ": " + string.Join(", ", Picked)));
		}
	}

	/// <summary>The app's image engine: the picker asks it for each thumbnail; it notes the Uri.</summary>
	public class ThumbnailEngine : Java.Lang.Object, IImageEngine
	{
		public readonly List<string> Loaded = new List<string>();

		public void LoadThumbnail(Context context, int resize, Drawable placeholder, ImageView imageView, Android.Net.Uri uri)
		{
			// Each Uri is noted and printed once, however often the picker asks for it again.
			if (!Loaded.Contains(uri.ToString()))
			{
				Loaded.Add(uri.ToString());
				Console.WriteLine("LoadThumbnail " + resize + "px " + uri);
			}
		}

		public void LoadGifThumbnail(Context context, int resize, Drawable placeholder, ImageView imageView, Android.Net.Uri uri) => LoadThumbnail(context, resize, placeholder, imageView, uri);
		/// <summary>
		/// Full images are never drawn; only thumbnails are noted.
		/// </summary>
		public void LoadImage(Context context, int resizeX, int resizeY, ImageView imageView, Android.Net.Uri uri) { }
		public void LoadGifImage(Context context, int resizeX, int resizeY, ImageView imageView, Android.Net.Uri uri) { }
		public bool SupportAnimatedGif() => false;
	}

	public static class Program
	{
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

		/// <summary>The device's picture folder with two tiny PNGs and a file named as an MP4, in this order.</summary>
		public static string[] PutPictures()
		{
			var folder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
			// Everything already in the picture folder is deleted, so the picker sees only these
			// three files.
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(folder);
			var files = new[] { Path.Combine(folder, "photo1.png"), Path.Combine(folder, "photo2.png"), Path.Combine(folder, "video1.mp4") };
			File.WriteAllBytes(files[0], Png);
			File.WriteAllBytes(files[1], Png);
			File.WriteAllBytes(files[2], new byte[] { 0, 0, 0, 0x18, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'m', (byte)'p', (byte)'4', (byte)'2' });
			return files;
		}

		static void Main()
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			PutPictures();
			var activity = (ExampleActivity)Device.Start(typeof(ExampleActivity));
			// At most one item may be picked.
			activity.Pick(1);
			Device.Run();
			Console.WriteLine(Device.Screen());

			Console.WriteLine("> pick the second file");
			// Index 1 is the second row of the list.
			Device.Item("matisse_media_list", 1);
			Console.WriteLine(Device.Screen());

			Console.WriteLine("> apply");
			Device.Click("matisse_apply");
		}
	}
}
