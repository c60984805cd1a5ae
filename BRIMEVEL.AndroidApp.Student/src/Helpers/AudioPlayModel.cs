/*
 * Holds an audio playback position and whether that playback is paused.
 */
using Android.Content.Res;
using Android.Media;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class AudioPlayModel
    {
        public int AudioCurrentPosition { get; set; }

        public bool IsPaused { get; set; }
    }
}
