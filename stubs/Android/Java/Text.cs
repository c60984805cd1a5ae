// Stand-in for Java.Text's SimpleDateFormat: formats a date by a Java pattern (letters y M d H h
// m s S a E, quoted text kept as it is) in its time zone.
using System;
using System.Globalization;
using System.Text;

namespace Java.Text
{
	public partial class SimpleDateFormat : Java.Lang.Object
	{
		readonly string pattern;

		public SimpleDateFormat(string pattern, Java.Util.Locale locale)
		{
			this.pattern = pattern;
			Locale = locale;
		}

		public Java.Util.Locale Locale { get; }
		public Java.Util.TimeZone TimeZone { get; set; } = Java.Util.TimeZone.Default;

		public string Format(Java.Util.Date date)
		{
			var time = TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(date.Time), TimeZone.Info);
			var sb = new StringBuilder();
			for (int i = 0; i < pattern.Length;)
			{
				char c = pattern[i];
				if (c == '\'')
				{
					int end = pattern.IndexOf('\'', i + 1);
					if (end == i + 1)
						sb.Append('\'');
					else
						sb.Append(end < 0 ? pattern.Substring(i + 1) : pattern.Substring(i + 1, end - i - 1));
					i = end < 0 ? pattern.Length : end + 1;
					continue;
				}
				int n = 1;
				while (i + n < pattern.Length && pattern[i + n] == c)
					n++;
				i += n;
				switch (c)
				{
					case 'y': sb.Append(n == 2 ? (time.Year % 100).ToString("00") : time.Year.ToString(new string('0', n))); break;
					// Month and day names and the AM/PM marker come from the invariant culture:
					// the Locale is stored but never read, whereas Java takes them from it.
					case 'M': sb.Append(n >= 4 ? CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(time.Month) : n == 3 ? CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(time.Month) : time.Month.ToString(new string('0', n))); break;
					case 'd': sb.Append(time.Day.ToString(new string('0', n))); break;
					case 'H': sb.Append(time.Hour.ToString(new string('0', n))); break;
					case 'h': sb.Append((time.Hour % 12 == 0 ? 12 : time.Hour % 12).ToString(new string('0', n))); break;
					case 'm': sb.Append(time.Minute.ToString(new string('0', n))); break;
					case 's': sb.Append(time.Second.ToString(new string('0', n))); break;
					case 'S': sb.Append(time.Millisecond.ToString(new string('0', n))); break;
					case 'a': sb.Append(time.Hour < 12 ? "AM" : "PM"); break;
					case 'E': sb.Append(n >= 4 ? time.DayOfWeek.ToString() : time.DayOfWeek.ToString().Substring(0, 3)); break;
					default:
						// Pattern letters other than these, such as z, throw here, though Java
						// formats them.
						if (char.IsAsciiLetter(c))
							throw new ArgumentException("Illegal pattern character '" + c + "'");
						sb.Append(c, n);
						break;
				}
			}
			return sb.ToString();
		}
	}
}
