// Stand-in for the device's document picker (the files app): it answers Intent.ActionGetContent
// with the newest file of the device's shared folders (Download, Documents, Pictures, Movies under
// the data folder's storage/), as the user picking the file just put there, and returns its file
// URI; with no file there it returns Canceled. Device.OutsideApps names DocumentPicker.Pick.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
	public static class DocumentPicker
	{
		/// <summary>What the files app hands back for an ActionGetContent intent.</summary>
		public static (Result result, Intent data) Pick(Intent intent)
		{
			var folders = new[] { Android.OS.Environment.DirectoryDownloads, Android.OS.Environment.DirectoryDocuments, Android.OS.Environment.DirectoryPictures, Android.OS.Environment.DirectoryMovies }
				.Select(f => Android.OS.Environment.GetExternalStoragePublicDirectory(f).AbsolutePath).Where(Directory.Exists);
			var newest = folders.SelectMany(Directory.GetFiles).OrderByDescending(File.GetLastWriteTimeUtc).ThenBy(p => p, StringComparer.Ordinal).FirstOrDefault();
			if (newest == null)
				return (Result.Canceled, null);
			var data = new Intent();
			data.SetData(Android.Net.Uri.FromFile(new Java.IO.File(newest)));
			return (Result.Ok, data);
		}
	}
}
