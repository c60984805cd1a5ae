/*
 * Tints progress indicators across Android versions. API 21 and later set an indeterminate tint
 * list. Older versions fall back to a color filter on the indeterminate drawable, and
 * SetMyColorFilter picks a BlendMode filter on API 29+ or the PorterDuff mode below that.
 */
using Android;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    static class MyDrawableCompat
    {
        public static void SetIndeterminateColor(ProgressBar progress, Color color)
        {
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
            {
                SetMyColorFilter(progress.IndeterminateDrawable, color);
                return;
            }

            progress.IndeterminateTintList = ColorStateList.ValueOf(color);
        }

        public static void SetIndeterminateColor(SeekBar seekBar, Color color)
        {
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
            {
                SetMyColorFilter(seekBar.IndeterminateDrawable, color);
                return;
            }

            seekBar.IndeterminateTintList = ColorStateList.ValueOf(color);
        }
        
        /// <summary>
        /// SrcIn keeps the drawable's own alpha mask and replaces its colors with color, so shape
        /// and transparency survive the tint; usable as an extension method on any Drawable.
        /// </summary>
        public static void SetMyColorFilter(this Drawable drawable, Color color)
        {
            if ((int)Build.VERSION.SdkInt >= 29)
            {
                drawable.SetColorFilter(new BlendModeColorFilter(color, BlendMode.SrcIn));
            }
            else
            {
                drawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
            }
        }

    }
}
