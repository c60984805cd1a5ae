// Stand-in for Android.Provider: the media store's names (its content URIs and columns, whose
// rows the ContentResolver keeps) and the device's secure settings, of which the stand-in holds
// the Android id, made once per data folder.
using System;
using System.IO;
using Android.Content;

namespace Android.Provider
{
	public static partial class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
		public const string VolumeExternalPrimary = "external_primary";

		static Android.Net.Uri ContentUri(string volume, string kind) => Android.Net.Uri.Parse("content://media/" + volume + "/" + kind);

		/// <summary>The columns every media row has.</summary>
		public static partial class MediaColumns
		{
			public const string Data = "_data";
			public const string DisplayName = "_display_name";
			public const string Title = "title";
			public const string MimeType = "mime_type";
		}

		public static partial class Images
		{
			public static partial class ImageColumns
			{
				public const string Data = MediaColumns.Data;
				public const string Title = MediaColumns.Title;
				public const string Description = "description";
			}

			public static partial class Media
			{
				public static Android.Net.Uri ExternalContentUri => ContentUri("external", "images/media");
				public static Android.Net.Uri GetContentUri(string volumeName) => ContentUri(volumeName, "images/media");

				public static partial class InterfaceConsts
				{
					public const string Data = MediaColumns.Data;
					public const string DisplayName = MediaColumns.DisplayName;
					public const string Title = MediaColumns.Title;
					public const string MimeType = MediaColumns.MimeType;
					public const string Description = ImageColumns.Description;
				}
			}
		}

		public static partial class Video
		{
			public static partial class Media
			{
				public static Android.Net.Uri ExternalContentUri => ContentUri("external", "video/media");
				public static Android.Net.Uri GetContentUri(string volumeName) => ContentUri(volumeName, "video/media");

				public static partial class InterfaceConsts
				{
					public const string Data = MediaColumns.Data;
					public const string DisplayName = MediaColumns.DisplayName;
					public const string MimeType = MediaColumns.MimeType;
				}
			}
		}

		public static partial class Audio
		{
			public static partial class Media
			{
				public static Android.Net.Uri ExternalContentUri => ContentUri("external", "audio/media");
				public static Android.Net.Uri GetContentUri(string volumeName) => ContentUri(volumeName, "audio/media");

				public static partial class InterfaceConsts
				{
					public const string DisplayName = MediaColumns.DisplayName;
					public const string MimeType = MediaColumns.MimeType;
				}
			}
		}

		public static partial class Downloads
		{
			public static Android.Net.Uri ExternalContentUri => ContentUri("external", "downloads");
			public static Android.Net.Uri GetContentUri(string volumeName) => ContentUri(volumeName, "downloads");
		}
	}

	/// <summary>The columns a content URI that names an openable file has.</summary>
	public partial interface IOpenableColumns
	{
		public const string DisplayName = MediaStore.MediaColumns.DisplayName;
		public const string Size = "_size";
	}

	public partial class Settings
	{
		public static partial class Secure
		{
			public const string AndroidId = "android_id";

			/// <summary>
			/// A secure setting: the Android id is 16 hex digits drawn once for the device and kept
			/// in its data folder, as a phone keeps it; other names are unset (null).
			/// </summary>
			public static string GetString(ContentResolver resolver, string name)
			{
				if (name != AndroidId)
					return null;
				var file = Path.Combine(Android.StandIn.Device.DataDir, "settings_secure_android_id");
				lock (typeof(Secure))
				{
					if (File.Exists(file))
						return File.ReadAllText(file);
					var id = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
					Directory.CreateDirectory(Android.StandIn.Device.DataDir);
					File.WriteAllText(file, id);
					return id;
				}
			}
		}
	}
}
