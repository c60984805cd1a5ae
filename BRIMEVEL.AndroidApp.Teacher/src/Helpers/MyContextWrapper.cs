/*
 * Builds a context whose resources use a requested language, and reports whether the device locale
 * is Persian ("fa") or otherwise "en". Wrap creates a Locale from the language code and, on API
 * 24+, also makes it a default locale. It writes the locale into the context's Configuration
 * through the API 24+ or the legacy setter, then derives a new context from that configuration.
 * The four small static helpers choose the right way to read or write a Configuration locale for
 * the API level.
 */
using Android.Annotation;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using Xamarin.Essentials;
namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class MyContextWrapper : ContextWrapper
    {
        public MyContextWrapper(Context @base) : base(@base)
        {
        }
        [Java.Lang.SuppressWarnings(Value = new string[] { "deprecation" })]
        public static ContextWrapper Wrap(Context context, string language)
        {
            var config = context.Resources.Configuration;
            Java.Util.Locale locale = null;
            if ((int)Build.VERSION.SdkInt >= 24)
                locale = getSystemLocale(config);
            else
                locale = getSystemLocaleLegacy(config);

            Java.Util.Locale sysLocale = new Java.Util.Locale(language);
            Java.Util.Locale.Category[] categories = null;
            // On API 24+, Configuration.SetLocale also sets the layout direction, so only older
            // versions set it explicitly from the locale. Category.Values() lists DISPLAY first,
            // so only the display default changes, not FORMAT.
            if ((int)Build.VERSION.SdkInt >= 24)
                categories = Java.Util.Locale.Category.Values();
            else
                config.SetLayoutDirection(sysLocale);

            if (categories != null && categories.Length > 0)
                Java.Util.Locale.SetDefault(categories[0], sysLocale);

            if ((int)Build.VERSION.SdkInt >= 24)
                setSystemLocale(config, sysLocale);
            else
                setSystemLocaleLegacy(config, sysLocale);

            // API 17+ returns a separate context built from the edited configuration; older
            // versions update the existing Resources in place.
            if ((int)Build.VERSION.SdkInt >= 17)
                context = context.CreateConfigurationContext(config);
            else
                context.Resources.UpdateConfiguration(config, context.Resources.DisplayMetrics);

            return new MyContextWrapper(context);
        }
        public static string GetDeviceLanguage()
        {
            var config = Android.App.Application.Context.Resources.Configuration;
            Java.Util.Locale locale = null;
            if ((int)Build.VERSION.SdkInt >= 24)
                locale = getSystemLocale(config);
            else
                locale = getSystemLocaleLegacy(config);

            // Matches on the prefix of the locale string: "fa_IR" gives "fa", and any other
            // language, such as "de_DE", gives "en".
            if (locale.ToString().StartsWith("fa"))
                return "fa";
            else
                return "en";
        }
        [Java.Lang.SuppressWarnings(Value = new string[] { "deprecation" })]
        public static Java.Util.Locale getSystemLocaleLegacy(Configuration config)
        {
            return config.Locale;
        }
        [TargetApi(Value = 24)]
        public static Java.Util.Locale getSystemLocale(Configuration config)
        {
            // Only the first, most preferred locale in the list is used.
            return config.Locales.Get(0);
        }
        [Java.Lang.SuppressWarnings(Value = new string[] { "deprecation" })]
        public static void setSystemLocaleLegacy(Configuration config, Java.Util.Locale locale)
        {
            config.Locale = locale;
        }

        [TargetApi(Value = 24)]
        public static void setSystemLocale(Configuration config, Java.Util.Locale locale)
        {
            config.SetLocale(locale);
        }
    }
}
