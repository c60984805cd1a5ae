// Stand-in for the picker library's SelectionCreator (Java side): each fluent setter keeps its
// value; forResult opens the picker screen for the activity that Matisse.from named.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Java.Interop;

namespace MatisseJava
{
	[JavaClass("com/welvozo/matisse/SelectionCreator")]
	public sealed class SelectionCreator : Java.Lang.Object
	{
		readonly Matisse matisse;
		internal readonly List<MimeType> mimeTypes;
		internal readonly List<Java.Lang.Object> filters = new List<Java.Lang.Object>();
		internal Java.Lang.Object imageEngine, captureStrategy, onCheckedListener, onSelectedListener;
		internal bool autoHideToolbarOnSingleTap, capture, countable, originalEnable, showSingleMediaType;
		internal int gridExpectedSize, maxOriginalSize, maxSelectable = 1, maxImageSelectable = -1, maxVideoSelectable = -1;
		internal int orientation = -1, spanCount = 3, theme;
		internal float thumbnailScale = 0.5f;

		internal SelectionCreator(Matisse matisse, IEnumerable<MimeType> mimeTypes)
		{
			this.matisse = matisse;
			this.mimeTypes = mimeTypes.ToList();
		}

		public SelectionCreator AddFilter(Java.Lang.Object filter) { filters.Add(filter); return this; }
		public SelectionCreator AutoHideToolbarOnSingleTap(bool enable) { autoHideToolbarOnSingleTap = enable; return this; }
		public SelectionCreator Capture(bool enable) { capture = enable; return this; }
		public SelectionCreator CaptureStrategy(Java.Lang.Object strategy) { captureStrategy = strategy; return this; }
		public SelectionCreator Countable(bool value) { countable = value; return this; }
		public SelectionCreator GridExpectedSize(int size) { gridExpectedSize = size; return this; }
		public SelectionCreator ImageEngine(Java.Lang.Object engine) { imageEngine = engine; return this; }
		public SelectionCreator MaxOriginalSize(int size) { maxOriginalSize = size; return this; }
		/// <summary>
		/// Any value is kept here; this stub has no check, unlike the library, which throws
		/// IllegalArgumentException for a value below one.
		/// </summary>
		public SelectionCreator MaxSelectable(int value) { maxSelectable = value; return this; }
		public SelectionCreator MaxSelectablePerMediaType(int images, int videos) { maxImageSelectable = images; maxVideoSelectable = videos; return this; }
		public SelectionCreator OriginalEnable(bool enable) { originalEnable = enable; return this; }
		public SelectionCreator RestrictOrientation(int value) { orientation = value; return this; }
		public SelectionCreator SetOnCheckedListener(Java.Lang.Object listener) { onCheckedListener = listener; return this; }
		public SelectionCreator SetOnSelectedListener(Java.Lang.Object listener) { onSelectedListener = listener; return this; }
		public SelectionCreator ShowSingleMediaType(bool value) { showSingleMediaType = value; return this; }
		public SelectionCreator SpanCount(int value) { spanCount = value; return this; }
		public SelectionCreator Theme(int themeId) { theme = themeId; return this; }
		public SelectionCreator ThumbnailScale(float scale) { thumbnailScale = scale; return this; }

		/// <summary>
		/// This stub hands itself to the picker screen as an intent extra and starts it from the
		/// activity, where the library keeps the choices in its shared selection spec and can start
		/// from a fragment.
		/// </summary>
		public void ForResult(int requestCode)
		{
			var intent = new Intent(matisse.Activity, typeof(MatisseActivity));
			intent.PutExtra(MatisseActivity.ExtraSelection, this);
			matisse.Activity.StartActivityForResult(intent, requestCode);
		}
	}
}
