using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// The student app's extension methods: digits in the app's language, Shamsi dates and
    /// weekdays (Saturday is day 0), prices, numbers from views' tags and texts, pictures from and
    /// to bytes or base64, dp to pixels, replies read as models and the checks of user input.
    /// </summary>
    public static class Extentions
    {
        static readonly int[] weekDayNames =
        {
            Resource.String.Saturday, Resource.String.Sunday, Resource.String.Monday, Resource.String.Tuesday,
            Resource.String.Wednesday, Resource.String.Thursday, Resource.String.Friday
        };

        public static string ToPersianNumber(this string text) => CyleZo.Extentions.Extentions.ToPersianNumber(text);

        /// <summary>
        /// Persian digits while the app's language is Persian, the text as it is otherwise.
        /// </summary>
        public static string ToPersianNumberIfNeed(this string text) => PreferencesManager.IsRtl ? text.ToPersianNumber() : text;

        /// <summary>
        /// A number (a view's tag, a typed text, a long id) as an int; what holds no number gives
        /// defaultValue.
        /// </summary>
        public static int ToInt(this object value, int defaultValue = 0)
        {
            switch (value)
            {
                case null: return defaultValue;
                case int i: return i;
                case long l: return (int)l;
            }
            return int.TryParse(CyleZo.Extentions.Extentions.ToEnglishNumber(value.ToString()).Trim(), out int result) ? result : defaultValue;
        }

        public static bool IsDate(this string text) => CyleZo.Extentions.Extentions.IsDate(text);

        public static string ToShamsi(this DateTime date) => CyleZo.Extentions.Extentions.ToShamsi(date);

        public static DateTime ToMiladi(this string shamsiDate) => CyleZo.Extentions.Extentions.ToMiladi(shamsiDate);

        /// <summary>
        /// The name of the Shamsi month, 1 for Farvardin to 12 for Esfand.
        /// </summary>
        public static string ToShamsi_String_Month(this int month) => CyleZo.Extentions.Extentions.ToShamsiStringMonth(month);

        /// <summary>
        /// The day's place in the Shamsi week: Saturday 0 to Friday 6.
        /// </summary>
        public static int ToShamsi_Day_Of_Week(this DateTime date) => ((int)date.DayOfWeek + 1) % 7;

        /// <summary>
        /// The place in the Shamsi week of a weekday's name as the app writes it; -1 for another
        /// text.
        /// </summary>
        public static int To_Day_No(this string dayName)
        {
            var context = Android.App.Application.Context;
            return Array.FindIndex(weekDayNames, x => context.GetString(x) == dayName?.Trim());
        }

        /// <summary>
        /// A price with thousands separators in the app's digits, followed by its unit: the unit
        /// the server names (unitPrice) or else the given one.
        /// </summary>
        public static string ToPersianPrice(this long price, string unitPrice, string unit = null)
        {
            var text = price.ToString("N0").ToPersianNumberIfNeed();
            unit = string.IsNullOrEmpty(unitPrice) ? unit : unitPrice;
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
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
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return stream.ToArray();
            }
        }

        public static int ToDip(this int dp, Context context) => (int)(dp * context.Resources.DisplayMetrics.Density + 0.5f);

        /// <summary>
        /// A reply's JSON read as T.
        /// </summary>
        public static T DeserializeToType<T>(this string json) => JsonConvert.DeserializeObject<T>(json);

        /// <summary>
        /// A reply read as T. Content the server sent encrypted is not read here: it gives
        /// default(T).
        /// </summary>
        public static T ConvertTo<T>(this string content, bool isContentEncrypted) => isContentEncrypted ? default : JsonConvert.DeserializeObject<T>(content);

        /// <summary>
        /// An Iranian mobile number: 11 digits starting 09 (or 10 starting 9).
        /// </summary>
        public static bool IsMobileValid(string mobile)
        {
            mobile = CyleZo.Extentions.Extentions.ToEnglishNumber(mobile)?.Trim();
            if (string.IsNullOrEmpty(mobile) || !mobile.All(char.IsDigit))
                return false;
            return (mobile.Length == 11 && mobile.StartsWith("09")) || (mobile.Length == 10 && mobile.StartsWith("9"));
        }

        /// <summary>
        /// An Iranian national code: ten digits whose last one is the check digit of the other nine.
        /// </summary>
        public static bool IsNationalCodeValid(this string code)
        {
            code = CyleZo.Extentions.Extentions.ToEnglishNumber(code)?.Trim();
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
