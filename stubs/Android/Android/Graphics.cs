// Stand-in for Android.Graphics: values only, nothing is drawn.
using System;
using System.Globalization;

namespace Android.Graphics
{
	public partial struct Color
	{
		public byte A, R, G, B;
		public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
		public Color(int argb) { A = (byte)(argb >> 24); R = (byte)(argb >> 16); G = (byte)(argb >> 8); B = (byte)argb; }
		public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;
		public static Color White => new Color(255, 255, 255);
		public static Color Black => new Color(0, 0, 0);
		public static Color Transparent => new Color(0, 0, 0, 0);
		public static Color Red => new Color(255, 0, 0);
		public static Color Green => new Color(0, 255, 0);
		public static Color Blue => new Color(0, 0, 255);
		public static Color Gray => new Color(136, 136, 136);

		/// <summary>#RGB, #RRGGBB or #AARRGGBB.</summary>
		public static Color ParseColor(string text)
		{
			// Android accepts only #RRGGBB, #AARRGGBB or a colour name, and throws
			// IllegalArgumentException otherwise. This stub also takes #RGB and text without the
			// '#', takes no names, and fails with a FormatException from uint.Parse.
			var hex = text.TrimStart('#');
			if (hex.Length == 3)
				hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
			var value = uint.Parse(hex, NumberStyles.HexNumber);
			return new Color((int)(hex.Length == 6 ? value | 0xff000000 : value));
		}

		public override string ToString() => "#" + ToArgb().ToString("x8");
		public static implicit operator int(Color c) => c.ToArgb();
	}

	public partial class Point : Java.Lang.Object
	{
		public int X;
		public int Y;
		public Point() { }
		public Point(int x, int y) { X = x; Y = y; }
		public void Set(int x, int y) { X = x; Y = y; }
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public partial class Typeface : Java.Lang.Object
	{
		public string Name { get; }
		public TypefaceStyle Style { get; }
		Typeface(string name, TypefaceStyle style) { Name = name; Style = style; }
		public static Typeface Default { get; } = new Typeface("default", TypefaceStyle.Normal);
		public static Typeface DefaultBold { get; } = new Typeface("default", TypefaceStyle.Bold);
		public static Typeface CreateFromAsset(Android.Content.Res.AssetManager assets, string path) => new Typeface(path, TypefaceStyle.Normal);
		public static Typeface CreateFromFile(string path) => new Typeface(path, TypefaceStyle.Normal);
		public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Name ?? "default", style);
		public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);
	}
}

namespace Android.Graphics.Drawables
{
	public partial class Drawable : Java.Lang.Object
	{
		public Drawable() { }
		/// <summary>The resource it came from, or 0.</summary>
		public int ResourceId { get; internal set; }
	}

	public partial class ColorDrawable : Drawable
	{
		public Color Color { get; set; }
		public ColorDrawable(Color color) { Color = color; }
	}
}

namespace Android.Content.Res
{
	public partial class AssetManager : Java.Lang.Object { }
}
