using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher
{
    /// <summary>
    /// The teacher app's extension methods: digits in the app's language, Shamsi dates and
    /// weekdays (Saturday is day 0), numbers from views' tags and texts, pictures from bytes or
    /// base64, dp to pixels and the checks of user input.
    /// </summary>
    public static class Extentions
    {
        static readonly int[] weekDayNames =
        {
            Resource.String.Saturday, Resource.String.Sunday, Resource.String.Monday, Resource.String.Tuesday,
            Resource.String.Wednesday, Resource.String.Thursday, Resource.String.Friday
        };

        public static string ToPersianNumber(this string text) => CyleZo.Extentions.Extentions.ToPersianNumber(text);

        public static string ToEnglishNumber(this string text) => CyleZo.Extentions.Extentions.ToEnglishNumber(text);

        /// <summary>
        /// Persian digits while the app's language is Persian, the text as it is otherwise.
        /// </summary>
        public static string ToPersianNumberIfNeed(this string text) => PreferencesManager.IsRtl ? text.ToPersianNumber() : text;

        /// <summary>
        /// A number (a view's tag, a decimal score, a typed text) as an int; a fraction is cut off,
        /// and what holds no number gives defaultValue.
        /// </summary>
        public static int ToInt(this object value, int defaultValue = 0)
        {
            switch (value)
            {
                case null: return defaultValue;
                case int i: return i;
                case long l: return (int)l;
                case decimal d: return (int)d;
                case double f: return (int)f;
            }
            return int.TryParse(value.ToString().ToEnglishNumber().Trim(), out int result) ? result : defaultValue;
        }

        public static bool IsNumber(this string text) => long.TryParse(text.ToEnglishNumber()?.Trim(), out _);

        public static bool IsNotEmpty(this string text) => !string.IsNullOrEmpty(text);

        public static bool IsDate(this string text) => CyleZo.Extentions.Extentions.IsDate(text);

        public static string ToShamsi(this DateTime date) => CyleZo.Extentions.Extentions.ToShamsi(date);

        public static DateTime ToMiladi(this string shamsiDate) => CyleZo.Extentions.Extentions.ToMiladi(shamsiDate);

        /// <summary>
        /// The day's place in the Shamsi week: Saturday 0 to Friday 6.
        /// </summary>
        public static int ToShamsi_Day_Of_Week(this DateTime date) => ((int)date.DayOfWeek + 1) % 7;

        /// <summary>
        /// The string resource of the weekday's name, Saturday (0) to Friday (6).
        /// </summary>
        public static int To_Week_Day(this int dayOfWeek) => weekDayNames[dayOfWeek];

        /// <summary>
        /// The place in the Shamsi week of a weekday's name as the app writes it; -1 for another text.
        /// </summary>
        public static int To_Day_No(this string dayName)
        {
            var context = Android.App.Application.Context;
            return Array.FindIndex(weekDayNames, x => context.GetString(x) == dayName?.Trim());
        }

        public static Bitmap ToBitmap(this byte[] bytes) => bytes == null ? null : BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);

        /// <summary>
        /// A picture sent by the server as base64 text.
        /// </summary>
        public static Bitmap ToBitmap(this string base64) => string.IsNullOrEmpty(base64) ? null : Convert.FromBase64String(base64).ToBitmap();

        /// <summary>
        /// The picture as PNG bytes.
        /// </summary>
        public static byte[] ToByteArray(this Bitmap bitmap)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }

        public static int ToDip(this int dp, Context context) => (int)(dp * context.Resources.DisplayMetrics.Density + 0.5f);

        /// <summary>
        /// An Iranian national code: ten digits whose last one is the check digit of the other nine.
        /// </summary>
        public static bool IsNationalCodeValid(this string code)
        {
            code = code?.ToEnglishNumber().Trim();
            if (code == null || code.Length != 10 || !code.All(char.IsDigit))
                return false;
            int sum = 0;
            for (int i = 0; i < 9; i++)
                sum += (code[i] - '0') * (10 - i);
            int remainder = sum % 11;
            int check = code[9] - '0';
            return remainder < 2 ? check == remainder : check == 11 - remainder;
        }
    }
}
