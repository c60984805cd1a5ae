// Stand-in for Google.Android.Material.TextField: the layout around a text field keeps its hint and
// its error, which the screen shows while it is enabled.
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Google.Android.Material.TextField
{
	public partial class TextInputLayout : global::Android.Widget.LinearLayout
	{
		string error;

		public TextInputLayout(Context context) : base(context) { }
		public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Hint = global::Android.StandIn.ResourceTable.Resolve(attrs?.GetAttributeValue(global::Android.StandIn.AttributeSet.AndroidNamespace, "hint"));
		}

		public string Hint { get; set; }
		public Typeface Typeface { get; set; }
		public bool ErrorEnabled { get; set; }

		/// <summary>Setting an error turns the error on, as on Android.</summary>
		public string Error
		{
			get => ErrorEnabled ? error : null;
			set
			{
				error = value;
				if (!string.IsNullOrEmpty(value))
					ErrorEnabled = true;
			}
		}

		public override string ScreenState => ErrorEnabled && !string.IsNullOrEmpty(error) ? "error \"" + error + "\"" : null;
	}
}

namespace Google.Android.Material.Textfield
{
	/// <summary>The package's name with a lower-case f, which the app imports statically; its members are TextField's.</summary>
	public static partial class TextInputLayout { }
}
