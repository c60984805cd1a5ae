/*
 * Creates a MediaRecorder, using the context-taking constructor on API 31 and later and the
 * parameterless one on older versions.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using Java.Lang;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    class MyMediaRecorder
    {
        public static MediaRecorder GetInstance(Context context)
        {
            if ((int)Build.VERSION.SdkInt >= 31)
            {
                return new MediaRecorder(context);
            }
            else
            {
                return new MediaRecorder();
            }
        }

    }
}
