// Stand-in for the image-picker library's Java side (com.welvozo.matisse), which the binding in
// Welvozo.MatisseLib calls through the JNI stand-in: Matisse starts a selection for an
// activity, MimeType names the file types, SelectionCreator keeps the settings and opens the
// picker (MatisseActivity), and Matisse.obtainResult reads the chosen files' Uris from its result.
// Written from the binding's signatures and the apps' calls; methods answer to their Java names.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace MatisseJava
{
	[JavaClass("com/welvozo/matisse/Matisse")]
	public sealed class Matisse : Java.Lang.Object
	{
		internal const string ExtraResultSelection = "extra_result_selection";

		Matisse(Activity activity) { Activity = activity; }
		internal Activity Activity { get; }

		public static Matisse From(Activity activity) => new Matisse(activity);
		public SelectionCreator Choose(JavaSet mimeTypes) => new SelectionCreator(this, mimeTypes.Cast<MimeType>());

		/// <summary>The chosen files' Uris in a picker's result; none when it brought no data.</summary>
		public static JavaList ObtainResult(Intent data) =>
			new JavaList(data?.GetParcelableArrayListExtra(ExtraResultSelection) ?? new List<Java.Lang.Object>());
	}

	/// <summary>The Java enum of file types, each with its file name extensions.</summary>
	[JavaClass("com/welvozo/matisse/MimeType")]
	public sealed class MimeType : Java.Lang.Object
	{
		public static readonly MimeType JPEG = new MimeType("image/jpeg", "jpg", "jpeg"), PNG = new MimeType("image/png", "png"),
			GIF = new MimeType("image/gif", "gif"), BMP = new MimeType("image/bmp", "bmp"), WEBP = new MimeType("image/webp", "webp"),
			MP4 = new MimeType("video/mp4", "mp4", "m4v"), THREEGPP = new MimeType("video/3gpp", "3gp"), WEBM = new MimeType("video/webm", "webm"),
			MKV = new MimeType("video/x-matroska", "mkv"), AVI = new MimeType("video/avi", "avi");

		readonly string mimeType;
		readonly string[] extensions;
		MimeType(string mimeType, params string[] extensions) { this.mimeType = mimeType; this.extensions = extensions; }

		public static JavaSet OfAll() => new JavaSet(new[] { JPEG, PNG, GIF, BMP, WEBP, MP4, THREEGPP, WEBM, MKV, AVI });

		internal bool Accepts(string path) => extensions.Contains(Path.GetExtension(path).TrimStart('.').ToLowerInvariant());
		public override string ToString() => mimeType;
	}
}
