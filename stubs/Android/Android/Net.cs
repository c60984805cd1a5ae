// Stand-in for Android.Net's connectivity service: the stand-in device is on one connected network
// while Device.Online (the Host's `network on|off`), and has no active network otherwise.
// (Android.Net.Uri is in Content.cs.)
namespace Android.Net
{
	public partial class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

		protected ConnectivityManager() { }

		public NetworkInfo ActiveNetworkInfo => Android.StandIn.Device.Online ? new NetworkInfo(true) : null;
	}

	public partial class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(bool connected) { IsConnected = connected; }
		public bool IsConnected { get; }
	}
}
