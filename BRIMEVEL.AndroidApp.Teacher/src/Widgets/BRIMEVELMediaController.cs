using Android.Content;
using Android.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Widgets
{
    /// <summary>
    /// The app's media controller: the platform's play, pause and seek bar over the audio or video
    /// shown (ShowMediaActivity).
    /// </summary>
    public class BRIMEVELMediaController : MediaController
    {
        public BRIMEVELMediaController(Context context) : base(context)
        {
        }
    }
}
