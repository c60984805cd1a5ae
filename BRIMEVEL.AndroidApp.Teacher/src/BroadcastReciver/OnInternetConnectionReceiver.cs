/*
 * Listens for connectivity-change broadcasts and, on each one, recomputes online status with
 * Utils.IsOnline, stores it in a static flag, then notifies an optional listener and runs an
 * optional runnable, in that order. Any exception from these steps is swallowed, so a throwing
 * listener also keeps the runnable from running.
 */
using Android.App;
using Android.Content;
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher.BroadcastReciver
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { "android.net.conn.CONNECTIVITY_CHANGE" })]
    class OnInternetConnectionReceiver : BroadcastReceiver
    {
        Java.Lang.Runnable onReceiveRunnable;
        // Static, so it holds the latest result from any instance and stays false until the first
        // broadcast arrives.
        public static bool mIsOnline = false;
        IConnectivityReceiverListener mConnectivityReceiverListener;

        public OnInternetConnectionReceiver(IConnectivityReceiverListener listener)
        {
            mConnectivityReceiverListener = listener;

        }


        public OnInternetConnectionReceiver(Java.Lang.Runnable runnable)
        {
            onReceiveRunnable = runnable;
        }

        public OnInternetConnectionReceiver()
        {
            onReceiveRunnable = null;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                mIsOnline = Utils.IsOnline(context);

                mConnectivityReceiverListener?.OnNetworkConnectionChanged(mIsOnline);
                onReceiveRunnable?.Run();
            }
            catch
            {
                
            }
        }

        public interface IConnectivityReceiverListener
        {
            void OnNetworkConnectionChanged(bool isConnected);
        }
    }
}
