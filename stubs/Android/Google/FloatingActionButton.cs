// Stand-in for Google.Android.Material.FloatingActionButton: an image button that keeps its state.
using Android.Content;
using Android.Views;

namespace Google.Android.Material.FloatingActionButton
{
	public partial class FloatingActionButton : global::Android.Widget.ImageButton
	{
		public FloatingActionButton(Context context) : base(context) { }
		public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
