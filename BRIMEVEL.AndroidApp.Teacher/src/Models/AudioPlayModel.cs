/*
 * Records an audio player's current position and whether playback is paused.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class AudioPlayModel
    {
        public int AudioCurrentPosition { get; set; }

        public bool IsPaused { get; set; }
    }
}
