// Stand-in for AndroidX.Core: colours, drawables and fonts read from the app's resources, every
// permission granted (a request answers at once, as a user who allows it), FileProvider's content
// URIs for files, and NotificationCompat's builder, which makes the Android.App.Notification that
// the notification manager records.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content
{
	public partial class ContextCompat : Java.Lang.Object
	{
		public static int GetColor(Context context, int id) => context.Resources.GetColor(id, null);
		public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id) => context.Resources.GetColorStateList(id, null);
		public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
		/// <summary>
		/// Always Granted here, whatever permission is named, whereas the real check answers Denied
		/// for a permission the app has not been given.
		/// </summary>
		public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
	}

	public partial class FileProvider : ContentProvider
	{
		/// <summary>content://authority/root/path/of/the/file, as a root-path entry gives it.</summary>
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) =>
			Android.Net.Uri.Parse("content://" + authority + "/root" + file.AbsolutePath);
	}
}

namespace AndroidX.Core.Content.Resources
{
	public static partial class ResourcesCompat
	{
		public static Typeface GetFont(Context context, int id) => context.Resources.GetFont(id);
	}
}

namespace AndroidX.Core.App
{
	public partial class ActivityCompat : AndroidX.Core.Content.ContextCompat
	{
		/// <summary>The user allows every permission asked for; the answer comes back on the looper.</summary>
		public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
		{
			var grants = permissions.Select(p => Permission.Granted).ToArray();
			activity.RunOnUiThread(() => activity.OnRequestPermissionsResult(requestCode, permissions, grants));
		}

		public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
	}

	public partial class NotificationCompat : Java.Lang.Object
	{
		public const string ExtraBigText = Notification.ExtraBigText;

		public partial class Builder : Java.Lang.Object
		{
			readonly Context context;
			readonly string channelId;
			string title, text, subText;
			Style style;
			int smallIcon;
			Bitmap largeIcon;
			Android.Net.Uri sound;
			bool autoCancel, ongoing;
			PendingIntent contentIntent;
			readonly List<Action> actions = new List<Action>();

			public Builder(Context context, string channelId) { this.context = context; this.channelId = channelId; }

			public Builder SetContentTitle(string title) { this.title = title; return this; }
			public Builder SetContentText(string text) { this.text = text; return this; }
			public Builder SetSubText(string text) { subText = text; return this; }
			public Builder SetSmallIcon(int icon) { smallIcon = icon; return this; }
			public Builder SetLargeIcon(Bitmap icon) { largeIcon = icon; return this; }
			public Builder SetSound(Android.Net.Uri sound) { this.sound = sound; return this; }
			public Builder SetAutoCancel(bool autoCancel) { this.autoCancel = autoCancel; return this; }
			public Builder SetOngoing(bool ongoing) { this.ongoing = ongoing; return this; }
			public Builder SetContentIntent(PendingIntent intent) { contentIntent = intent; return this; }
			public Builder AddAction(Action action) { actions.Add(action); return this; }
			public Builder SetStyle(Style style) { this.style = style; return this; }

			/// <summary>
			/// The large icon, sound and actions set on this builder are left out of the
			/// notification, while the real builder carries them into what it builds.
			/// </summary>
			public Notification Build()
			{
				var extras = new Android.OS.Bundle();
				extras.PutString(Notification.ExtraTitle, title);
				extras.PutString(Notification.ExtraText, text);
				extras.PutString(Notification.ExtraSubText, subText);
				if (style is BigTextStyle big)
					extras.PutString(ExtraBigText, big.Text);
				return new Notification
				{
					ChannelId = channelId,
					Extras = extras,
					Icon = smallIcon,
					ContentIntent = contentIntent,
					Flags = (autoCancel ? NotificationFlags.AutoCancel : 0) | (ongoing ? NotificationFlags.OngoingEvent : 0),
				};
			}
		}

		public abstract partial class Style : Java.Lang.Object { }

		public partial class BigTextStyle : Style
		{
			internal string Text { get; private set; }
			public BigTextStyle BigText(string text) { Text = text; return this; }
		}

		public partial class Action : Java.Lang.Object
		{
			public Action(int icon, string title, PendingIntent intent) { Icon = icon; Title = title; ActionIntent = intent; }
			public int Icon { get; }
			public string Title { get; }
			public PendingIntent ActionIntent { get; }
		}
	}
}

namespace AndroidX.Core.View
{
	public static partial class GravityCompat
	{
		public const int Start = (int)Android.Views.GravityFlags.Start;
		public const int End = (int)Android.Views.GravityFlags.End;
	}
}
