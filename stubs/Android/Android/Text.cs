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
			public override string ToString() => text;
		}
	}

	public partial class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(string editable) { Editable = editable; }
		public string Editable { get; }
	}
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
	}

	/// <summary>The device's display: 1080×2340 pixels at density 1 (a dp is a pixel).</summary>
	public partial class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 1;
		public float ScaledDensity { get; set; } = 1;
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
	}
}

namespace Android.Database
{
	public interface ICursor : Android.Runtime.IJavaObject
	{
		bool MoveToFirst();
		int GetColumnIndex(string columnName);
		int GetColumnIndexOrThrow(string columnName);
		string GetString(int columnIndex);
	}

	/// <summary>A cursor over rows held in memory.</summary>
	internal sealed partial class RowCursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns;
		readonly List<object[]> rows;
		public RowCursor(string[] columns, params object[][] rows) { this.columns = columns; this.rows = rows.ToList(); }
		int Position = -1;
		public bool MoveToFirst() => MoveToPosition(0);
		bool MoveToPosition(int position)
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
	}

	public partial class CursorIndexOutOfBoundsException : Java.Lang.IndexOutOfBoundsException
	{
		public CursorIndexOutOfBoundsException(string message) : base(message) { }
	}

	public abstract partial class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged() { }
	}
}
