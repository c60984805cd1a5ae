/*
 * Registers a broadcast receiver for the system's media-mounted action, whose OnReceive handler
 * does nothing with the context or intent it gets.
 */
using Android.App;
using Android.Content;

namespace BRIMEVEL.AndroidApp.Student.BroadcastReciver
{
    [IntentFilter(new string[] { Android.Content.Intent.ActionMediaMounted })]
    [BroadcastReceiver(Enabled = true)]
    public class MediaMountedBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
        }
    }
}
