// Stand-in for the rest of Android.Graphics: bitmaps hold real pixels (decoded from and encoded to
// JPEG/PNG files with the stb_image ports), a canvas draws a bitmap through its matrix, a matrix
// is the 2D affine transform; paints, rectangles, colour filters and drawables keep their values.
using System;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
	public partial struct Color
	{
		public static Color Orange => new Color(255, 165, 0);
		public static Color Cyan => new Color(0, 255, 255);
		public static Color Lime => new Color(0, 255, 0);
		public static Color LightGray => new Color(211, 211, 211);
		public static Color DarkGray => new Color(169, 169, 169);
		public static Color LightBlue => new Color(173, 216, 230);
		public static Color DarkOrange => new Color(255, 140, 0);
		public static Color Chocolate => new Color(210, 105, 30);
		public static Color BlueViolet => new Color(138, 43, 226);
		public static Color AliceBlue => new Color(240, 248, 255);
	}

	[Flags]
	public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32 }

	public partial class Paint : Java.Lang.Object
	{
		public Paint() { }
		public Paint(PaintFlags flags) { Flags = flags; }
		public PaintFlags Flags { get; set; }
		public float TextSize { get; set; } = 12;
		/// <summary>A rough width of text: half the text size per character.</summary>
		public float MeasureText(string text) => (text?.Length ?? 0) * TextSize / 2;

		/// <summary>How many characters of the text fit in the width (counted from the start, or from the end backwards).</summary>
		public int BreakText(string text, bool measureForwards, float maxWidth, float[] measuredWidth)
		{
			float each = TextSize / 2;
			// The measureForwards flag never changes the count, because every character is taken
			// as half the text size wide. A null text throws here, since text.Length is read.
			int count = each <= 0 ? text.Length : Math.Min(text.Length, (int)Math.Floor(maxWidth / each));
			if (measuredWidth != null && measuredWidth.Length > 0)
				measuredWidth[0] = count * Math.Max(0, each);
			return count;
		}
	}

	public sealed partial class Insets : Java.Lang.Object
	{
		Insets(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public static Insets Of(int left, int top, int right, int bottom) => new Insets(left, top, right, bottom);
		public int Left { get; }
		public int Top { get; }
		public int Right { get; }
		public int Bottom { get; }
	}

	public partial class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;
		public Rect() { }
		public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public int Width() => Right - Left;
		public int Height() => Bottom - Top;
	}

	public partial class PorterDuff : Java.Lang.Object
	{
		public enum Mode { Clear = 0, Src = 1, Dst = 2, SrcOver = 3, DstOver = 4, SrcIn = 5, DstIn = 6, SrcOut = 7, DstOut = 8, SrcAtop = 9, DstAtop = 10, Xor = 11, Darken = 16, Lighten = 17, Multiply = 13, Screen = 14, Add = 12, Overlay = 15 }
	}

	public enum BlendMode { Clear = 0, Src = 1, Dst = 2, SrcOver = 3, DstOver = 4, SrcIn = 5, DstIn = 6, SrcOut = 7, DstOut = 8, SrcAtop = 9, DstAtop = 10, Xor = 11, Plus = 12, Modulate = 13, Screen = 14, Overlay = 15, Darken = 16, Lighten = 17, Multiply = 24 }

	public partial class ColorFilter : Java.Lang.Object
	{
		internal Color? Color { get; set; }
	}

	public partial class PorterDuffColorFilter : ColorFilter
	{
		public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
		public PorterDuff.Mode Mode { get; }
	}

	public partial class BlendModeColorFilter : ColorFilter
	{
		public BlendModeColorFilter(Color color, BlendMode mode) { Color = color; Mode = mode; }
		public BlendMode Mode { get; }
	}

	/// <summary>The 2D affine transform [a b c; d e f; 0 0 1]: x' = a x + b y + c, y' = d x + e y + f.</summary>
	public partial class Matrix : Java.Lang.Object
	{
		internal double A = 1, B, C, D, E = 1, F;

		public Matrix() { }

		public void Reset() { A = 1; B = 0; C = 0; D = 0; E = 1; F = 0; }

		void Set(double a, double b, double c, double d, double e, double f) { A = a; B = b; C = c; D = d; E = e; F = f; }

		/// <summary>This = m ∘ this (m applied after).</summary>
		internal void Post(double a, double b, double c, double d, double e, double f) =>
			Set(a * A + b * D, a * B + b * E, a * C + b * F + c, d * A + e * D, d * B + e * E, d * C + e * F + f);

		public void SetScale(float sx, float sy) => Set(sx, 0, 0, 0, sy, 0);
		public void SetScale(float sx, float sy, float px, float py) => Set(sx, 0, px - sx * px, 0, sy, py - sy * py);
		public bool PostTranslate(float dx, float dy) { Post(1, 0, dx, 0, 1, dy); return true; }
		public bool PostRotate(float degrees)
		{
			var r = degrees * Math.PI / 180;
			double cos = Math.Round(Math.Cos(r), 12), sin = Math.Round(Math.Sin(r), 12);
			Post(cos, -sin, 0, sin, cos, 0);
			return true;
		}

		internal (double x, double y) Map(double x, double y) => (A * x + B * y + C, D * x + E * y + F);

		internal Matrix Inverse()
		{
			var det = A * E - B * D;
			var inv = new Matrix();
			inv.Set(E / det, -B / det, (B * F - C * E) / det, -D / det, A / det, (C * D - A * F) / det);
			return inv;
		}
	}

	/// <summary>Pixels in RGBA order, four bytes each, row by row.</summary>
	public sealed partial class Bitmap : Java.Lang.Object
	{
		internal byte[] Pixels;

		Bitmap(int width, int height, byte[] pixels) { Width = width; Height = height; Pixels = pixels ?? new byte[width * height * 4]; }

		public int Width { get; }
		public int Height { get; }

		public void Recycle() => Pixels = null;

		byte[] Live => Pixels ?? throw new Java.Lang.IllegalStateException("Can't call on a recycled bitmap");

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			if (width <= 0 || height <= 0)
				throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
			return new Bitmap(width, height, null);
		}

		/// <summary>A part of the source, transformed by the matrix: the result is the transformed part's bounding box.</summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			// The filter flag is ignored, so pixels are always sampled nearest rather than
			// smoothed. A new bitmap is always made, even for the whole source with a null or
			// identity matrix, where Android returns the source itself.
			var transform = new Matrix();
			transform.PostTranslate(-x, -y);
			if (m != null)
				transform.Post(m.A, m.B, m.C, m.D, m.E, m.F);
			double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
			foreach (var (cx, cy) in new[] { (x, y), (x + width, y), (x, y + height), (x + width, y + height) })
			{
				var (tx, ty) = transform.Map(cx, cy);
				minX = Math.Min(minX, tx); minY = Math.Min(minY, ty); maxX = Math.Max(maxX, tx); maxY = Math.Max(maxY, ty);
			}
			var result = CreateBitmap(Math.Max(1, (int)Math.Round(maxX - minX)), Math.Max(1, (int)Math.Round(maxY - minY)), Config.Argb8888);
			transform.PostTranslate((float)-minX, (float)-minY);
			result.Draw(source, transform, x, y, x + width, y + height);
			return result;
		}

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			// The filter flag is ignored here as well, so scaling always takes the nearest pixel.
			var m = new Matrix();
			m.SetScale(dstWidth / (float)src.Width, dstHeight / (float)src.Height);
			var result = CreateBitmap(dstWidth, dstHeight, Config.Argb8888);
			result.Draw(src, m, 0, 0, src.Width, src.Height);
			return result;
		}

		/// <summary>Draws the source's pixels inside [x0,x1)×[y0,y1), mapped by the transform, onto this bitmap (nearest pixel, source over).</summary>
		internal void Draw(Bitmap source, Matrix transform, int x0, int y0, int x1, int y1)
		{
			var inverse = transform.Inverse();
			var src = source.Live;
			var dst = Live;
			for (int dy = 0; dy < Height; dy++)
				for (int dx = 0; dx < Width; dx++)
				{
					var (sx, sy) = inverse.Map(dx + 0.5, dy + 0.5);
					int ix = (int)Math.Floor(sx), iy = (int)Math.Floor(sy);
					if (ix < x0 || iy < y0 || ix >= x1 || iy >= y1 || ix >= source.Width || iy >= source.Height || ix < 0 || iy < 0)
						continue;
					int s = (iy * source.Width + ix) * 4, d = (dy * Width + dx) * 4;
					int alpha = src[s + 3];
					for (int c = 0; c < 3; c++)
						dst[d + c] = (byte)((src[s + c] * alpha + dst[d + c] * (255 - alpha)) / 255);
					dst[d + 3] = (byte)(alpha + dst[d + 3] * (255 - alpha) / 255);
				}
		}

		/// <summary>Encodes the pixels as a JPEG or PNG file into the stream.</summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			// Webp is written as a PNG, and the result is always true. Android encodes WebP and
			// returns false when encoding fails.
			var writer = new StbImageWriteSharp.ImageWriter();
			if (format == CompressFormat.Jpeg)
				writer.WriteJpg(Live, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
			else
				writer.WritePng(Live, Width, Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return true;
		}

		internal static Bitmap Decode(byte[] data, BitmapFactory.Options options)
		{
			StbImageSharp.ImageInfo? info;
			using (var probe = new MemoryStream(data, false))
				info = StbImageSharp.ImageInfo.FromStream(probe);
			if (info == null)
			{
				if (options != null)
				{
					options.OutWidth = -1;
					options.OutHeight = -1;
				}
				return null;
			}
			// The sample size is used as given. Android's decoder rounds it down to a power of
			// two, so 3 samples like 2 there but divides by 3 here.
			int sample = Math.Max(1, options?.InSampleSize ?? 1);
			if (options != null)
			{
				options.OutWidth = info.Value.Width / sample;
				options.OutHeight = info.Value.Height / sample;
				options.OutMimeType = "image/" + (data.Length > 3 && data[0] == 0x89 ? "png" : data[0] == 0xff ? "jpeg" : data[0] == 'G' ? "gif" : "bmp");
				if (options.InJustDecodeBounds)
					return null;
			}
			var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			var bitmap = new Bitmap(image.Width, image.Height, image.Data);
			return sample == 1 ? bitmap : CreateScaledBitmap(bitmap, Math.Max(1, image.Width / sample), Math.Max(1, image.Height / sample), false);
		}

		public enum CompressFormat { Jpeg = 0, Png = 1, Webp = 2 }

		public sealed partial class Config : Java.Lang.Object
		{
			Config() { }
			public static Config Argb8888 { get; } = new Config();
		}
	}

	/// <summary>Decodes image files; a file that is no image gives null, as on Android.</summary>
	public partial class BitmapFactory : Java.Lang.Object
	{
		public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
		public static Bitmap DecodeFile(string pathName, Options opts) => pathName != null && File.Exists(pathName) ? Bitmap.Decode(File.ReadAllBytes(pathName), opts) : null;
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);
		public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => Bitmap.Decode(data.AsSpan(offset, length).ToArray(), opts);
		public static Bitmap DecodeStream(Stream stream)
		{
			if (stream == null)
				return null;
			using var buffer = new MemoryStream();
			stream.CopyTo(buffer);
			return Bitmap.Decode(buffer.ToArray(), null);
		}

		public partial class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds { get; set; }
			public int InSampleSize { get; set; } = 1;
			public int OutWidth { get; set; }
			public int OutHeight { get; set; }
			public string OutMimeType { get; set; }
			public bool InPurgeable { get; set; }
			public bool InInputShareable { get; set; }
			public byte[] InTempStorage { get; set; }
		}
	}

	/// <summary>Draws onto its bitmap through its matrix.</summary>
	public partial class Canvas : Java.Lang.Object
	{
		readonly Bitmap bitmap;
		public Canvas(Bitmap bitmap) { this.bitmap = bitmap; }
		public Matrix Matrix { get; set; } = new Matrix();

		public void DrawBitmap(Bitmap source, float left, float top, Paint paint)
		{
			// The paint is ignored: its flags, alpha and colour filter change nothing in the
			// drawing.
			var transform = new Matrix();
			transform.PostTranslate(left, top);
			var m = Matrix ?? new Matrix();
			transform.Post(m.A, m.B, m.C, m.D, m.E, m.F);
			bitmap.Draw(source, transform, 0, 0, source.Width, source.Height);
		}
	}
}

namespace Android.Graphics.Drawables
{
	public partial class Drawable
	{
		public ColorFilter ColorFilter { get; private set; }
		public void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
		public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
		public void ClearColorFilter() => ColorFilter = null;
		public ConstantState GetConstantState() => new ConstantState(this);

		/// <summary>What a drawable was made from, so that a copy of it can be made again.</summary>
		public partial class ConstantState : Java.Lang.Object
		{
			readonly Drawable source;
			internal ConstantState(Drawable source) { this.source = source; }
			/// <summary>
			/// The same drawable is returned each time. Android's NewDrawable makes a new instance
			/// from the shared state.
			/// </summary>
			public Drawable NewDrawable() => source;
		}
	}

	public partial class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
		/// <summary>Where the pixels came from (a file's URI), if known.</summary>
		internal string Source { get; set; }
	}
}
