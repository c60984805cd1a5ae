/*
 * Builds a Context whose resources resolve against a chosen language, and reports the device
 * language as "fa" or "en". Wrap changes the caller's Configuration in place. It applies the new
 * locale through the API 24+ setter or the legacy one, and on API 24+ also sets the default Java
 * locale for one locale category. It then derives a configuration context (API 19+) or updates the
 * resources directly, and wraps the result. The getter and setter pairs split on API 24, where
 * Configuration gained a locale list in place of a single Locale.
 */
using Android.OS;
using Android.Content;
using Android.Content.Res;
using Android.Annotation;
using Android;
using Java.Lang;
using Java.Util;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// Adds no behaviour over ContextWrapper; the constructor only hands the base context up.
    /// </summary>
    public class MyContextWrapper : ContextWrapper
    {
        public MyContextWrapper(Context @base) : base(@base)
        {

        }

        [Java.Lang.SuppressWarnings(Value = new string[] { "deprecation" })]
        public static ContextWrapper Wrap(Context context, string language)
        {
            Configuration config = context.Resources.Configuration;
            Java.Util.Locale systemLocale = null;
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                systemLocale = getSystemLocale(config);
            }
            else
            {
                systemLocale = getSystemLocaleLegacy(config);
            }
            // The locale is built from a bare language code such as "fa", with no country part.
            Java.Util.Locale locale = new Java.Util.Locale(language);
            Java.Util.Locale.Category[] values = null;
            if ((int)Build.VERSION.SdkInt >= 24)
            {
               values = Java.Util.Locale.Category.Values();
            }
            else
            {
                // Below API 24 the layout direction is set explicitly from the new locale, so a
                // right-to-left language such as "fa" flips layouts; on API 24+ SetLocale does
                // this.
                config.SetLayoutDirection(locale);
            }

            if (values != null && values.Length > 0)
            {
                // Only the first category that Locale.Category.Values() returns receives the new
                // default.
                Java.Util.Locale.SetDefault(values[0], locale);
            }

            if ((int)Build.VERSION.SdkInt >= 24)
            {
                setSystemLocale(config, locale);
            }
            else
            {
                setSystemLocaleLegacy(config, locale);
            }

            // API 19 and later get a new context built from the changed configuration; older
            // versions overwrite the configuration on the context's Resources instead.
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                context = context.CreateConfigurationContext(config);
            }
            else
            {
                context.Resources.UpdateConfiguration(config, context.Resources.DisplayMetrics);
            }
            return new MyContextWrapper(context);
        }

        /// <summary>
        /// Returns "fa" when the application context's primary locale string starts with "fa" (for
        /// example "fa_IR"), and "en" for any other locale.
        /// </summary>
        public static string GetDeviceLanguage()
        {
            Configuration config = Android.App.Application.Context.Resources.Configuration;
            Java.Util.Locale systemLocale = null;
            if ((int)Build.VERSION.SdkInt >= 24)
            {
                systemLocale = getSystemLocale(config);
            }
            else
            {
                systemLocale = getSystemLocaleLegacy(config);
            }

            if(systemLocale.ToString().StartsWith("fa"))
            {
                return "fa";
            }
            else
            {
                return "en";
            }
        }



        [SuppressWarnings(Value = new string[] { "deprecation" })]
        public static Java.Util.Locale getSystemLocaleLegacy(Configuration config)
        {
            return config.Locale;
        }

        /// <summary>
        /// Takes the first entry of the locale list, which is the highest-priority locale; needs
        /// API 24.
        /// </summary>
        [TargetApi(Value = (int)BuildVersionCodes.N)]
        public static Java.Util.Locale getSystemLocale(Configuration config)
        {
            return config.Locales.Get(0);
        }
        [SuppressWarnings(Value = new string[] { "deprecation" })]
        public static void setSystemLocaleLegacy(Configuration config, Java.Util.Locale locale)
        {
            config.Locale = locale;
        }

        [TargetApi(Value = (int)BuildVersionCodes.N)]
        public static void setSystemLocale(Configuration config, Java.Util.Locale locale)
        {
            config.SetLocale(locale);
        }


    }
}
