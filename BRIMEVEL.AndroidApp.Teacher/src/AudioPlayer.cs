/*
 * Reads an audio file's length in milliseconds through Android's MediaMetadataRetriever, and turns
 * a millisecond count into minutes and zero-padded seconds. The two static methods share no state,
 * but the value GetOGGDuration returns is the kind GetAudioLength expects.
 */
using System;
using System.Text;
using Android.Media;
using Java.Util.Concurrent;

namespace BRIMEVEL.AndroidApp.Teacher
{
    public class AudioPlayer
    {
        
        public static long GetOGGDuration(string localFile)
        {
            try
            {
                using (var mediaMetadataRetriever = new MediaMetadataRetriever())
                {
                    mediaMetadataRetriever.SetDataSource(localFile);
                    string durationStr = mediaMetadataRetriever.ExtractMetadata(MetadataKey.Duration);

                    var dur = long.Parse(durationStr);
                    mediaMetadataRetriever.Release();
                    return dur;
                }
            }
            catch (Exception)
            {
                // Any failure gives 0, which GetAudioLength shows as 0:00. Failures include a bad
                // path, missing duration metadata or text that does not parse as a number.
                return 0L;
            }
        }

        public static string GetAudioLength(long duration)
        {
            var sb = new StringBuilder();

            long minute = TimeUnit.Milliseconds.ToMinutes(duration);
            sb.Append(minute);
            sb.Append(":");
            // Seconds are what is left after whole minutes. For example, 125000 ms gives minute 2
            // and seconds 125 - 120 = 5, so the text is 2:05. Minutes are neither padded nor
            // capped.
            var seconds = TimeUnit.Milliseconds.ToSeconds(duration) - (minute*60);
            sb.Append(seconds.ToString("00"));
            return sb.ToString();
        }
    }
}
