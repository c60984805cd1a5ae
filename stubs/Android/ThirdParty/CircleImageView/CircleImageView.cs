// Stand-in for CircleImageView (Refractored.Controls): a round image view that keeps its border.
using Android.Content;
using Android.Views;

namespace Refractored.Controls
{
	public partial class _BaseCircleImageView : Android.Widget.ImageView
	{
		public _BaseCircleImageView(Context context) : base(context) { }
		/// <summary>
		/// The library reads civ_border_color from these attributes; this stub ignores it, leaving
		/// BorderColor black.
		/// </summary>
		public _BaseCircleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int BorderColor { get; set; } = Android.Graphics.Color.Black;
		public void SetBorderColorResource(int borderColorRes) => BorderColor = Context.Resources.GetColor(borderColorRes, null);
	}

	public partial class CircleImageView : _BaseCircleImageView
	{
		public CircleImageView(Context context) : base(context) { }
		public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
