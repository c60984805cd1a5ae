using Android.Content;
using Android.Util;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Widgets
{
    /// <summary>
    /// The app's text view: a TextView that writes in the app's font (FontSystem).
    /// </summary>
    public class WelnenexTextView : TextView
    {
        public WelnenexTextView(Context context) : base(context)
        {
            Typeface = FontSystem.Get_iran_sans(context);
            TextChanged += (s, e) => Shrink();
        }

        public WelnenexTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Typeface = FontSystem.Get_iran_sans(context);
            TextChanged += (s, e) => Shrink();
        }

        /// <summary>
        /// While true, a text wider than the laid-out view is written smaller so that it fits.
        /// </summary>
        public bool AutoShrink { get; set; } = true;

        void Shrink()
        {
            if (!AutoShrink || Width <= 0 || string.IsNullOrEmpty(Text))
                return;
            Paint.TextSize = TextSize;
            var width = Paint.MeasureText(Text);
            if (width > Width)
                TextSize = TextSize * Width / width;
        }
    }
}
