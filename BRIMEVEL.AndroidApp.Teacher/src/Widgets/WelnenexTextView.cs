using Android.Content;
using Android.Util;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher.Widgets
{
    /// <summary>
    /// The app's text view: a TextView that writes in the app's font (FontSystem), whose text
    /// size can be capped (SetMaxTextSize).
    /// </summary>
    public class WelnenexTextView : TextView
    {
        public WelnenexTextView(Context context) : base(context)
        {
            Typeface = FontSystem.Get_iran_sans(context);
        }

        public WelnenexTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Typeface = FontSystem.Get_iran_sans(context);
        }

        /// <summary>
        /// The text is no larger than maxTextSize (in sp).
        /// </summary>
        public void SetMaxTextSize(float maxTextSize)
        {
            if (TextSize > maxTextSize)
                TextSize = maxTextSize;
        }
    }
}
