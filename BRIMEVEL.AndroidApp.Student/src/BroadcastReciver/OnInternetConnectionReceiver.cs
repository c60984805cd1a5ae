/*
 * Listens for connectivity-change broadcasts, updates the shared static mIsOnline flag from
 * Utils.IsOnline, and then runs the optional callback given at construction.
 */
using Android.App;
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.BroadcastReciver
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { Android.Net.ConnectivityManager.ConnectivityAction })]
    internal class OnInternetConnectionReceiver : BroadcastReceiver
    {
        private Java.Lang.Runnable onReceiveRunnable;

        // All instances share this value. It stays false until a broadcast gets past the checks in
        // OnReceive.
        public static bool mIsOnline = false;

        public OnInternetConnectionReceiver(Java.Lang.Runnable runnable)
        {
            this.onReceiveRunnable = runnable;
        }

        public OnInternetConnectionReceiver()
        {
            this.onReceiveRunnable = null;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // When the context is an activity, a finishing activity drops the callback for good. A
            // backgrounded app skips the update, which leaves mIsOnline unchanged.
            if (context is Activity)
            {
                if ((context as Activity).IsFinishing)
                {
                    onReceiveRunnable = null;
                    return;
                }

                var brimevelApp = (BrimevelApp)(context as Activity).Application;
                if (brimevelApp == null || brimevelApp.IsInBackground)
                {
                    return;
                }
            }

            mIsOnline = Utils.IsOnline(context);
            if (this.onReceiveRunnable != null)
            {
                this.onReceiveRunnable.Run();
            }
        }
    }
}
