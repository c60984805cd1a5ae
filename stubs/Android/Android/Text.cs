// Stand-in for Android.Text, Android.Util and Android.Database: HTML turned into its plain text,
// the input types of an EditText, the text events; the log (written to standard error), display
// metrics at density 1 and Base64; a cursor over rows held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
		TextVariationEmailAddress = 32, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
		NumberFlagSigned = 4096, NumberFlagDecimal = 8192, TextFlagMultiLine = 131072,
	}

	public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

	public interface ISpanned : Java.Lang.ICharSequence { }

	/// <summary>HTML's text: tags dropped (a line break for br, p and div), entities decoded.</summary>
	public partial class Html : Java.Lang.Object
	{
		public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

		public static ISpanned FromHtml(string source, FromHtmlOptions flags)
		{
			var text = source ?? "";
			var paragraph = flags == FromHtmlOptions.ModeLegacy ? "\n\n" : "\n";
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"</(p|div|h[1-6]|li)\s*>", paragraph, RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<[^>]*>", "");
			text = WebUtility.HtmlDecode(text);
			return new Spanned(text.Trim(' ', '\n'));
		}

		sealed class Spanned : Java.Lang.Object, ISpanned
		{
			readonly string text;
			public Spanned(string text) { this.text = text; }
			public int Length() => text.Length;
			public char CharAt(int index) => text[index];
			public override string ToString() => text;
		}
	}

	public partial class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(string editable) { Editable = editable; }
		public string Editable { get; }
	}
}

namespace Android.Text.Method
{
	/// <summary>How a text view moves its cursor and scrolls (the code imports this namespace).</summary>
	public interface IMovementMethod : Android.Runtime.IJavaObject { }
}

namespace Android.Text.Style
{
	/// <summary>A span that changes how characters look (the code imports this namespace).</summary>
	public abstract partial class CharacterStyle : Java.Lang.Object { }
}

namespace Android.Util
{
	/// <summary>The log goes to standard error, one line an entry, as logcat would show it.</summary>
	public sealed partial class Log : Java.Lang.Object
	{
		static int Write(char level, string tag, string msg)
		{
			Console.Error.WriteLine(level + "/" + tag + ": " + msg);
			return 0;
		}

		public static int Debug(string tag, string msg) => Write('D', tag, msg);
		public static int Error(string tag, string msg) => Write('E', tag, msg);
		public static int Error(string tag, string msg, Java.Lang.Throwable tr) => Write('E', tag, msg + "\n" + tr);
		public static int Info(string tag, string msg) => Write('I', tag, msg);
		public static int Warn(string tag, string msg) => Write('W', tag, msg);
		public static int Verbose(string tag, string msg) => Write('V', tag, msg);
	}

	/// <summary>The device's display: 1080×2340 pixels at density 1 (a dp is a pixel).</summary>
	public partial class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 1;
		public float ScaledDensity { get; set; } = 1;
		public int DensityDpi { get; set; } = 160;
		public int WidthPixels { get; set; } = Android.Views.Display.WidthPixels;
		public int HeightPixels { get; set; } = Android.Views.Display.HeightPixels;
		public float Xdpi { get; set; } = 160;
		public float Ydpi { get; set; } = 160;
	}

	public partial class TypedValue : Java.Lang.Object
	{
		/// <summary>A size in the unit given, in pixels for these metrics.</summary>
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
		{
			ComplexUnitType.Px => value,
			ComplexUnitType.Dip => value * metrics.Density,
			ComplexUnitType.Sp => value * metrics.ScaledDensity,
			_ => 0,
		};
	}

	[Flags]
	public enum Base64Flags { Default = 0, NoPadding = 1, NoWrap = 2, Crlf = 4, UrlSafe = 8 }

	public partial class Base64 : Java.Lang.Object
	{
		/// <summary>Decodes Base64 text (line breaks and, with UrlSafe, the URL alphabet allowed).</summary>
		public static byte[] Decode(string str, Base64Flags flags)
		{
			var text = new string(str.Where(c => !char.IsWhiteSpace(c)).ToArray());
			if ((flags & Base64Flags.UrlSafe) != 0)
				text = text.Replace('-', '+').Replace('_', '/');
			text = text.PadRight(text.Length + (4 - text.Length % 4) % 4, '=');
			try
			{
				return Convert.FromBase64String(text);
			}
			catch (FormatException e)
			{
				throw new Java.Lang.IllegalArgumentException("bad base-64", e);
			}
		}

		public static string EncodeToString(byte[] input, Base64Flags flags)
		{
			var text = Convert.ToBase64String(input);
			if ((flags & Base64Flags.UrlSafe) != 0)
				text = text.Replace('+', '-').Replace('/', '_');
			if ((flags & Base64Flags.NoPadding) != 0)
				text = text.TrimEnd('=');
			if ((flags & Base64Flags.NoWrap) == 0)
				text = string.Join("\n", Enumerable.Range(0, (text.Length + 75) / 76).Select(i => text.Substring(i * 76, Math.Min(76, text.Length - i * 76)))) + "\n";
			return text;
		}
	}
}

namespace Android.Database
{
	public interface ICursor : Android.Runtime.IJavaObject
	{
		int Count { get; }
		int Position { get; }
		bool MoveToFirst();
		bool MoveToNext();
		bool MoveToPosition(int position);
		int GetColumnIndex(string columnName);
		int GetColumnIndexOrThrow(string columnName);
		string GetString(int columnIndex);
		int GetInt(int columnIndex);
		long GetLong(int columnIndex);
		void Close();
	}

	/// <summary>A cursor over rows held in memory.</summary>
	internal sealed partial class RowCursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns;
		readonly List<object[]> rows;
		public RowCursor(string[] columns, params object[][] rows) { this.columns = columns; this.rows = rows.ToList(); }
		public int Count => rows.Count;
		public int Position { get; private set; } = -1;
		public bool MoveToFirst() => MoveToPosition(0);
		public bool MoveToNext() => MoveToPosition(Position + 1);
		public bool MoveToPosition(int position)
		{
			Position = Math.Max(-1, Math.Min(rows.Count, position));
			return Position >= 0 && Position < rows.Count;
		}
		public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
		public int GetColumnIndexOrThrow(string columnName)
		{
			int index = GetColumnIndex(columnName);
			return index >= 0 ? index : throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
		}
		object Value(int columnIndex) => Position >= 0 && Position < rows.Count ? rows[Position][columnIndex] : throw new CursorIndexOutOfBoundsException("Index " + Position + " requested, with a size of " + rows.Count);
		public string GetString(int columnIndex) => Value(columnIndex)?.ToString();
		public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex));
		public long GetLong(int columnIndex) => Convert.ToInt64(Value(columnIndex));
		public void Close() { }
	}

	public partial class CursorIndexOutOfBoundsException : Java.Lang.IndexOutOfBoundsException
	{
		public CursorIndexOutOfBoundsException(string message) : base(message) { }
	}

	public abstract partial class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged() { }
		public virtual void OnInvalidated() { }
	}
}
