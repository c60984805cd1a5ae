// Stand-in for AndroidX.CardView: a frame that keeps its card colour.
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace AndroidX.CardView.Widget
{
	public partial class CardView : Android.Widget.FrameLayout
	{
		public CardView(Context context) : base(context) { }
		public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public Color CardBackgroundColor { get; private set; } = Color.White;
		/// <summary>
		/// Only records the colour; the real CardView repaints its background.
		/// </summary>
		public void SetCardBackgroundColor(Color color) => CardBackgroundColor = color;
		public void SetCardBackgroundColor(int color) => CardBackgroundColor = new Color(color);
	}
}
