// Stand-in for Android.Graphics: the bitmap type that the web view's client names (developer
// 'other' needed it before the rest of Android.Graphics gave it members).
namespace Android.Graphics
{
	public partial class Bitmap : Java.Lang.Object
	{
	}
}
