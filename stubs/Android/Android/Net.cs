// Stand-in for Android.Net's connectivity service: the stand-in device is online, on one
// connected network. (Android.Net.Uri is in Content.cs.)
namespace Android.Net
{
	public partial class ConnectivityManager : Java.Lang.Object
	{
		public const string ConnectivityAction = "android.net.conn.CONNECTIVITY_CHANGE";

		protected ConnectivityManager() { }

		public NetworkInfo ActiveNetworkInfo { get; } = new NetworkInfo(true);
	}

	public partial class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(bool connected) { IsConnected = connected; }
		public bool IsConnected { get; }
	}
}
