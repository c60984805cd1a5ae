/*
 * Creates a MediaRecorder with the constructor that suits the running Android version: the Context
 * overload on Android 12 (API 31) and later, the parameterless one before that.
 */
using Android.Content;
using Android.Media;
using Android.OS;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class MyMediaRecorder
    {
        public static MediaRecorder GetInstance(Context context)
        {
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.S)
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
