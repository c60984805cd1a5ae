/*
 * Two independent static helpers: one reads an audio file's duration from its metadata, and the
 * other formats a millisecond count as minutes and zero-padded seconds. GetOGGDuration returns
 * milliseconds, the unit GetAudioLength expects.
 */
using Android.Media;
using System.Text;
using Java.Util.Concurrent;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class AudioPlayer
    {
        public static long GetOGGDuration(string localFile)
        {
            try
            {
                using (MediaMetadataRetriever metaRetriever = new MediaMetadataRetriever())
                {
                    metaRetriever.SetDataSource(localFile);
                    string duration = metaRetriever.ExtractMetadata(MetadataKey.Duration);
                    metaRetriever.Release();
                    return long.Parse(duration);
                }
            }
            catch
            {
                // Any failure returns 0 instead of throwing, including an unreadable file or a
                // duration tag that is missing (long.Parse of null) or not numeric.
                return 0;
            }
        }

        public static string GetAudioLength(long duration)
        {
            StringBuilder stringBuilder = new StringBuilder();
            var minutes = TimeUnit.Milliseconds.ToMinutes(duration);
            stringBuilder.Append(minutes);
            stringBuilder.Append(":");
            // Seconds are what remains after the whole minutes: 125000 ms gives 2 minutes and 125
            // - 120 = 5 seconds, printed as "2:05". Minutes are neither padded nor capped, so 61
            // minutes prints as "61:".
            stringBuilder.Append((TimeUnit.Milliseconds.ToSeconds(duration) - (minutes * 60)).ToString("00"));
            return stringBuilder.ToString();
        }
    }
}
