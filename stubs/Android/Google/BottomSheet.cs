// Stand-in for Google.Android.Material.BottomSheet: a dialog that shows on top of its activity.
using Android.Content;

namespace Google.Android.Material.BottomSheet
{
	public partial class BottomSheetDialog : global::Android.App.Dialog
	{
		public BottomSheetDialog(Context context) : base(context) { }
		public BottomSheetDialog(Context context, int theme) : base(context, theme) { }
	}
}
