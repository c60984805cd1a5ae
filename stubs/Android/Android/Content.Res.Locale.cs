// Stand-in for the locale part of Android.Content.Res.Configuration and Android.OS.LocaleList: the
// configuration keeps the locale the app sets; its layout direction follows the language (right
// to left for Persian, Arabic, Hebrew and Urdu).
using System.Linq;

namespace Android.Content.Res
{
	public partial class Configuration
	{
		public Android.OS.LocaleList Locales { get; private set; } = new Android.OS.LocaleList(Java.Util.Locale.Default);
		public Java.Util.Locale Locale { get => Locales.Get(0); set => SetLocale(value); }

		public void SetLocale(Java.Util.Locale loc)
		{
			Locales = new Android.OS.LocaleList(loc);
			SetLayoutDirection(loc);
		}

		public void SetLayoutDirection(Java.Util.Locale loc) =>
			LayoutDirection = new[] { "fa", "ar", "he", "iw", "ur" }.Contains(loc?.Language) ? Android.Views.LayoutDirection.Rtl : Android.Views.LayoutDirection.Ltr;

		partial void UpdateLocaleFrom(Configuration other) => Locales = other.Locales;
	}
}

namespace Android.OS
{
	public sealed partial class LocaleList : Java.Lang.Object
	{
		readonly Java.Util.Locale[] locales;
		public LocaleList(params Java.Util.Locale[] list) { locales = list; }
		public Java.Util.Locale Get(int index) => index >= 0 && index < locales.Length ? locales[index] : null;
	}
}
