using Android.Content;
using Android.Util;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher.Widgets
{
    /// <summary>
    /// The app's text view: a TextView that writes in the app's font (FontSystem).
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
    }
}
