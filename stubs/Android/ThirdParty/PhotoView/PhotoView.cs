// Stand-in for PhotoView (ImageViews.Photo): an image view that the user may zoom; it keeps its
// image as an ImageView does.
using Android.Content;
using Android.Views;

namespace ImageViews.Photo
{
	public partial class PhotoView : Android.Widget.ImageView
	{
		public PhotoView(Context context) : base(context) { }
		public PhotoView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
