// The device stand-in, continued: what reaches the app from outside it once it runs — a link the
// browser hands back (an ACTION_VIEW intent that the app's intent filters take), the device's
// network going off and on (the CONNECTIVITY_ACTION broadcast to the receivers the app declares),
// and a tap on a notification the app posted (its content intent starts).
using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
	public static partial class Device
	{
		/// <summary>True while the device has a connected network.</summary>
		public static bool Online { get; private set; } = true;

		/// <summary>The browser hands this URI back to the app: an ACTION_VIEW intent, browsable, that the app's intent filters take.</summary>
		public static void Link(string uri)
		{
			var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri));
			intent.AddCategory(Intent.CategoryBrowsable);
			if (ResolveImplicit(intent) == null)
				throw new ArgumentException("No activity of the app takes " + uri);
			StartActivity(Application.Context, intent, null);
			Run();
		}

		/// <summary>The device's network goes off or comes back; the app's connectivity receivers hear of it.</summary>
		public static void Network(bool online)
		{
			Online = online;
			Application.Context.SendBroadcast(new Intent(Android.Net.ConnectivityManager.ConnectivityAction));
			Run();
		}

		/// <summary>The notifications posted so far, newest last, as the shade lists them (by their number from 1).</summary>
		public static string NotificationList() => Notifications.Count == 0 ? "(no notifications)" :
			string.Join("\n", Notifications.Select((n, i) => "[" + (i + 1) + "] " + n.Notification.Extras.GetString(Notification.ExtraTitle) + ": " + (n.Notification.Extras.GetString(Notification.ExtraBigText) ?? n.Notification.Extras.GetString(Notification.ExtraText))));

		/// <summary>Taps notification n (from 1, as listed): its content intent starts.</summary>
		public static void TapNotification(int n)
		{
			var posted = Notifications[n - 1];
			var pending = posted.Notification.ContentIntent ?? throw new InvalidOperationException("The notification opens nothing");
			if ((posted.Notification.Flags & NotificationFlags.AutoCancel) != 0)
				((NotificationManager)Application.Context.GetSystemService(Context.NotificationService)).Cancel(posted.Tag, posted.Id);
			StartActivity(pending.Context, pending.Intent, null);
			Run();
		}
	}
}
