// Stand-in for AndroidX.CoordinatorLayout: a frame for its children.
using Android.Content;
using Android.Views;

namespace AndroidX.CoordinatorLayout.Widget
{
	public partial class CoordinatorLayout : ViewGroup
	{
		public CoordinatorLayout(Context context) : base(context) { }
		public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
