// Stand-in for Android.Widget: views that keep their text and state for the device's screen.
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
	public partial class TextView : View
	{
		string text = "";
		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var value = attrs?.GetAttributeValue(Android.StandIn.AttributeSet.AndroidNamespace, "text");
			if (value != null)
				text = Android.StandIn.ResourceTable.Resolve(value);
			Hint = Android.StandIn.ResourceTable.Resolve(attrs?.GetAttributeValue(Android.StandIn.AttributeSet.AndroidNamespace, "hint"));
		}

		public virtual string Text
		{
			get => text;
			set
			{
				var before = text;
				var after = value ?? "";
				if (before == after)
					return;
				TextChanging(before, after);
				text = after;
				TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text));
				TextChangedAfter();
			}
		}
		public string Hint { get; set; }
		public Typeface Typeface { get; set; }
		public Color CurrentTextColor { get; private set; } = Color.Black;
		public float TextSize { get; set; } = 14;
		public GravityFlags Gravity { get; set; }
		public void SetText(int resid) => Text = Context.GetString(resid);
		public void SetTextColor(Color color) => CurrentTextColor = color;
		/// <summary>
		/// The unit is ignored, so the size is kept as given; Android converts it to pixels by the
		/// unit.
		/// </summary>
		public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
		/// <summary>
		/// The style is ignored and only the typeface is kept; Android applies the style to it.
		/// </summary>
		public void SetTypeface(Typeface typeface, TypefaceStyle style) => Typeface = typeface;

		public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
		partial void TextChanging(string before, string after);
		partial void TextChangedAfter();

		public override string ScreenState => "\"" + text + "\"";
	}

	public partial class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public override string ScreenState => "[" + Text + "]" + (string.IsNullOrEmpty(Text) && Hint != null ? " (" + Hint + ")" : "")
			+ (string.IsNullOrEmpty(Error) ? "" : " error \"" + Error + "\"");
	}

	public partial class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public int ImageResource { get; private set; }
		public void SetImageResource(int resId) { ImageResource = resId; ImageResourceSet(resId); }
		partial void ImageResourceSet(int resId);
	}

	public partial class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public Orientation Orientation { get; set; }
	}

	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public partial class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}

namespace Android.Views
{
	[Flags]
	public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, Center = 17, CenterVertical = 16, CenterHorizontal = 1, Start = 8388611, End = 8388613 }
}

namespace Android.Text
{
	public partial class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string text) { Text = text; }
		public string Text { get; }
	}
}

namespace Android.Util
{
	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }
}
