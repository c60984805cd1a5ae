/*
 * Loads the app's custom font resource once and caches it in a static field, so later callers
 * share one Typeface.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;


namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class FontSystem
    {
        private static Typeface mIranSans;

        public static Typeface Get_iran_sans(Context context)
        {
            if (mIranSans == null)
            {
                mIranSans = Get_Custom_Font(context);
            }
            return mIranSans;
        }

        /// <summary>
        /// Loads the font again on every call, bypassing the cache.
        /// </summary>
        public static Typeface Get_Custom_Font(Context context)
        {
            Typeface typeface = AndroidX.Core.Content.Resources.ResourcesCompat.GetFont(context, Resource.Font.myfont);
            return typeface;
        }
    }


}
