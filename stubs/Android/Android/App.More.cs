// Stand-in for the rest of Android.App: the manifest attributes, the activity's menus, permission
// answers and window, AlertDialog (a dialog on top whose title, message, items, view and buttons
// are views of the screen), the notification manager (it records what is posted; the device's
// screen shows the new ones), PendingIntent, the activity manager's view of this one process,
// services, and TabActivity with the activities its tabs host.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool Exported { get; set; }
		public bool NoHistory { get; set; }
		public bool HardwareAccelerated { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
	public sealed partial class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool LargeHeap { get; set; }
		public bool HardwareAccelerated { get; set; }
		public bool SupportsRtl { get; set; }
		public bool UsesCleartextTraffic { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class BroadcastReceiverAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed partial class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
		public string DataPathPrefix { get; set; }
	}

	public partial class Activity
	{
		public Application Application => Android.App.Application.Context as Application;
		/// <summary>The TabActivity whose tab hosts it, or null.</summary>
		public Activity Parent { get; internal set; }
		/// <summary>The activity that stands on the device's stack for it: itself, or the one whose tab hosts it.</summary>
		internal Activity Host => Parent?.Host ?? this;
		public string Title { get; set; }
		public MenuInflater MenuInflater => new MenuInflater(this);
		internal readonly HashSet<View> contextMenuViews = new HashSet<View>();

		public bool RequestWindowFeature(WindowFeatures featureId) => Window.RequestFeature(featureId);
		public virtual void FinishAffinity()
		{
			foreach (var activity in Android.StandIn.Device.Activities.ToList())
				activity.Finish();
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
		/// <summary>The options menu is built afresh each time it opens (Device.Menu), so there is nothing to redo here.</summary>
		public virtual void InvalidateOptionsMenu() { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
		public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
		public virtual bool OnContextItemSelected(IMenuItem item) => false;
		public void RegisterForContextMenu(View view) => contextMenuViews.Add(view);

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

		/// <summary>A query through the content resolver (the activity no longer manages the cursor's lifecycle).</summary>
		public Android.Database.ICursor ManagedQuery(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) =>
			ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder);

		/// <summary>The context the activity's resources come from: the one AttachBaseContext was given.</summary>
		internal void AttachTo(Context application) => Attach(application);
	}

	public partial class Dialog
	{
		public event EventHandler ShowEvent;
		/// <summary>
		/// The flag is dropped in this stub, so a touch outside the dialog has no effect; on
		/// Android, this call sets whether such a touch cancels the dialog.
		/// </summary>
		public void SetCanceledOnTouchOutside(bool cancel) { }
		public View FindViewById(int id) => Window.DecorView?.FindViewById(id);
		partial void Shown() => ShowEvent?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>Title, message or a view, and up to three buttons, laid out as views: the device's screen shows them and a tap on a button raises its handler and closes the dialog.</summary>
	public partial class AlertDialog : Dialog
	{
		readonly LinearLayout root;
		readonly LinearLayout titleBar;
		readonly TextView titleView;
		readonly TextView messageView;
		readonly FrameLayout custom;
		readonly LinearLayout buttonBar;
		readonly Button[] buttons = new Button[3];

		protected internal AlertDialog(Context context) : base(context)
		{
			root = new LinearLayout(context) { Orientation = Orientation.Vertical };
			titleBar = new LinearLayout(context) { Orientation = Orientation.Vertical, Visibility = ViewStates.Gone };
			titleView = new TextView(context) { Id = Android.Resource.Id.Title };
			titleBar.AddView(titleView);
			messageView = new TextView(context) { Id = Android.Resource.Id.Message, Visibility = ViewStates.Gone };
			custom = new FrameLayout(context) { Id = Android.Resource.Id.Custom, Visibility = ViewStates.Gone };
			buttonBar = new LinearLayout(context) { Orientation = Orientation.Horizontal };
			int[] ids = { Android.Resource.Id.Button1, Android.Resource.Id.Button2, Android.Resource.Id.Button3 };
			for (int i = 0; i < 3; i++)
			{
				buttons[i] = new Button(context) { Id = ids[i], Visibility = ViewStates.Gone };
				buttonBar.AddView(buttons[i]);
			}
			root.AddView(titleBar);
			root.AddView(messageView);
			root.AddView(custom);
			root.AddView(buttonBar);
			SetContentView(root);
		}

		public override void SetTitle(string title)
		{
			base.SetTitle(title);
			titleView.Text = title;
			titleBar.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
		}

		public void SetMessage(string message)
		{
			messageView.Text = message;
			messageView.Visibility = string.IsNullOrEmpty(message) ? ViewStates.Gone : ViewStates.Visible;
		}

		public void SetCustomTitle(View view)
		{
			titleBar.RemoveAllViews();
			titleBar.AddView(view);
			titleBar.Visibility = ViewStates.Visible;
			if (view is TextView text)
				base.SetTitle(text.Text);
		}

		public void SetView(View view)
		{
			custom.RemoveAllViews();
			if (view != null)
				custom.AddView(view);
			custom.Visibility = view == null ? ViewStates.Gone : ViewStates.Visible;
		}

		/// <summary>-1 positive, -2 negative, -3 neutral, as DialogButtonType.</summary>
		public Button GetButton(int whichButton) => -whichButton >= 1 && -whichButton <= 3 ? buttons[-whichButton - 1] : null;

		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var button = GetButton(whichButton);
			button.Text = text;
			button.Visibility = ViewStates.Visible;
			button.Click += (s, e) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs(whichButton));
				Dismiss();
			};
		}

		public partial class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message;
			View customTitle, view;
			bool cancelable = true;
			readonly List<(int which, string text, EventHandler<DialogClickEventArgs> handler)> buttonList = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

			public Builder(Context context) { this.context = context; }

			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetCustomTitle(View customTitleView) { customTitle = customTitleView; return this; }
			public Builder SetView(View view) { this.view = view; return this; }
			public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttonList.Add(((int)DialogButtonType.Positive, text, handler)); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttonList.Add(((int)DialogButtonType.Negative, text, handler)); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(context.GetString(textId), handler);
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { buttonList.Add(((int)DialogButtonType.Neutral, text, handler)); return this; }
			public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(context.GetString(textId), handler);

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				if (customTitle != null)
					dialog.SetCustomTitle(customTitle);
				else
					dialog.SetTitle(title);
				dialog.SetMessage(message);
				dialog.SetView(view);
				dialog.SetCancelable(cancelable);
				foreach (var b in buttonList)
					dialog.SetButton(b.which, b.text, b.handler);
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}
		}
	}

	public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

	[Flags]
	public enum NotificationFlags { ShowLights = 1, OngoingEvent = 2, Insistent = 4, OnlyAlertOnce = 8, AutoCancel = 16, NoClear = 32, ForegroundService = 64 }

	public partial class Notification : Java.Lang.Object
	{
		public const string ExtraTitle = "android.title";
		public const string ExtraText = "android.text";
		public const string ExtraSubText = "android.subText";
		public const string ExtraBigText = "android.bigText";
		public Bundle Extras { get; set; } = new Bundle();
		public int Icon { get; set; }
		public PendingIntent ContentIntent { get; set; }
		public NotificationFlags Flags { get; set; }
		public string ChannelId { get; set; }
	}

	public partial class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
		public string Id { get; }
		public string Name { get; set; }
		public NotificationImportance Importance { get; set; }
		public string Description { get; set; }
		public int LightColor { get; set; }
		public bool ShouldShowLights { get; private set; }
		public bool ShouldVibrate { get; private set; }
		public bool CanShowBadge { get; private set; }
		public Android.Net.Uri Sound { get; private set; }
		public void EnableLights(bool lights) => ShouldShowLights = lights;
		public void EnableVibration(bool vibration) => ShouldVibrate = vibration;
		public void SetShowBadge(bool showBadge) => CanShowBadge = showBadge;
		/// <summary>
		/// The audio attributes are ignored here and only the sound Uri is kept, unlike Android,
		/// whose channel also stores the attributes for playback.
		/// </summary>
		public void SetSound(Android.Net.Uri sound, Java.Lang.Object audioAttributes) => Sound = sound;
	}

	/// <summary>The notifications posted and not cancelled, by tag and id; the device's screen prints each new one.</summary>
	public partial class NotificationManager : Java.Lang.Object
	{
		readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
		readonly List<Android.Service.Notification.StatusBarNotification> active = new List<Android.Service.Notification.StatusBarNotification>();
		protected NotificationManager() { }

		public void CreateNotificationChannel(NotificationChannel channel) => channels[channel.Id] = channel;

		public void Notify(string tag, int id, Notification notification)
		{
			var posted = new Android.Service.Notification.StatusBarNotification(tag, id, notification);
			lock (active)
			{
				active.RemoveAll(n => n.Id == id && n.Tag == tag);
				active.Add(posted);
			}
			Android.StandIn.Device.Record(posted);
		}

		public void Cancel(int id) => Cancel(null, id);
		public void Cancel(string tag, int id) { lock (active) active.RemoveAll(n => n.Id == id && n.Tag == tag); }
		public Android.Service.Notification.StatusBarNotification[] GetActiveNotifications() { lock (active) return active.ToArray(); }
	}

	[Flags]
	public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000, Mutable = 0x2000000 }

	/// <summary>An intent to start later, as the notification's tap does.</summary>
	public sealed partial class PendingIntent : Java.Lang.Object
	{
		PendingIntent(Context context, int requestCode, Intent intent) { Context = context; RequestCode = requestCode; Intent = intent; }
		internal Context Context { get; }
		internal int RequestCode { get; }
		internal Intent Intent { get; }
		/// <summary>
		/// The flags are ignored and each call gives a new PendingIntent holding a copy of the
		/// intent. On Android, NoCreate can give null, and UpdateCurrent or CancelCurrent act on a
		/// matching pending intent that already exists.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, new Intent(intent));
	}

	public enum Importance { Foreground = 100, ForegroundService = 125, Visible = 200, Perceptible = 230, Service = 300, Cached = 400, Gone = 1000 }

	/// <summary>One process runs: this app's, in the foreground while one of its activities is on the device's screen.</summary>
	public partial class ActivityManager : Java.Lang.Object
	{
		protected ActivityManager() { }

		public IList<RunningAppProcessInfo> RunningAppProcesses => new List<RunningAppProcessInfo>
		{
			new RunningAppProcessInfo(Android.StandIn.Device.PackageName, Android.StandIn.Device.Top != null ? Importance.Foreground : Importance.Cached),
		};

		public IList<RunningServiceInfo> GetRunningServices(int maxNum) =>
			Service.Running.Take(maxNum).Select(s => new RunningServiceInfo(new ComponentName(s, Java.Lang.Class.FromType(s.GetType())))).ToList();

		public partial class RunningAppProcessInfo : Java.Lang.Object
		{
			public RunningAppProcessInfo(string processName, Importance importance) { ProcessName = processName; Importance = importance; }
			public string ProcessName { get; set; }
			public Importance Importance { get; set; }
		}

		public partial class RunningServiceInfo : Java.Lang.Object
		{
			public RunningServiceInfo(ComponentName service) { Service = service; }
			public ComponentName Service { get; set; }
		}
	}

	/// <summary>A service runs as a plain object on the main looper from OnCreate to OnDestroy.</summary>
	public abstract partial class Service : ContextWrapper
	{
		internal static readonly List<Service> Running = new List<Service>();
		protected Service() { }
		protected Service(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
		public virtual void OnCreate() { lock (Running) Running.Add(this); }
		public virtual void OnDestroy() { lock (Running) Running.Remove(this); }
	}

	/// <summary>The old tab screen: its TabHost starts each tab's activity inside it (the activity's Parent is the tab screen) when the tab is first shown.</summary>
	public partial class TabActivity : ActivityGroup
	{
		TabHost tabHost;
		public TabHost TabHost => tabHost ??= FindViewById<TabHost>(Android.Resource.Id.Tabhost) ?? throw new Java.Lang.RuntimeException("Your content must have a TabHost whose id attribute is 'android.R.id.tabhost'");

		public override void SetContentView(View view)
		{
			base.SetContentView(view);
			tabHost = null;
			var host = FindViewById<TabHost>(Android.Resource.Id.Tabhost);
			host?.Setup(LocalActivityManager);
		}
	}

	public partial class ActivityGroup : Activity
	{
		LocalActivityManager manager;
		public LocalActivityManager LocalActivityManager => manager ??= new LocalActivityManager(this, true);
		/// <summary>The activity of the tab on the screen.</summary>
		public Activity CurrentActivity => LocalActivityManager.CurrentActivity;

		protected internal override void OnPause() { base.OnPause(); LocalActivityManager.CurrentActivity?.OnPause(); }
		protected internal override void OnResume() { base.OnResume(); LocalActivityManager.CurrentActivity?.OnResume(); }
		protected internal override void OnDestroy() { LocalActivityManager.DestroyAll(); base.OnDestroy(); }
	}

	/// <summary>Runs the activities of an ActivityGroup's tabs, one per tag, each created once and resumed while its tab shows.</summary>
	public partial class LocalActivityManager : Java.Lang.Object
	{
		readonly Activity parent;
		readonly Dictionary<string, Activity> activities = new Dictionary<string, Activity>();
		/// <summary>
		/// The singleMode argument is dropped. StartActivity still pauses the previous tab's
		/// activity when another one is shown.
		/// </summary>
		public LocalActivityManager(Activity parent, bool singleMode) { this.parent = parent; }
		public Activity CurrentActivity { get; private set; }

		/// <summary>Creates (once) and resumes the activity of a tag; returns its window's content.</summary>
		public Window StartActivity(string id, Intent intent)
		{
			if (CurrentActivity != null && (!activities.TryGetValue(id, out var same) || same != CurrentActivity))
				CurrentActivity.OnPause();
			if (!activities.TryGetValue(id, out var activity))
			{
				activity = (Activity)Activator.CreateInstance(intent.Component);
				activity.Parent = parent;
				activity.Intent = intent;
				var baseContext = parent.BaseContext ?? Android.App.Application.Context;
				if (baseContext != null)
					activity.AttachTo(baseContext);
				activities[id] = activity;
				CurrentActivity = activity;
				activity.OnCreate(null);
				activity.OnStart();
			}
			CurrentActivity = activity;
			activity.OnResume();
			return activity.Window;
		}

		internal void DestroyAll()
		{
			foreach (var activity in activities.Values)
			{
				activity.OnPause();
				activity.OnStop();
				activity.OnDestroy();
				activity.IsDestroyed = true;
			}
			activities.Clear();
			CurrentActivity = null;
		}
	}
}

namespace Android.Service.Notification
{
	/// <summary>A notification as posted: its tag, id and content.</summary>
	public partial class StatusBarNotification : Java.Lang.Object
	{
		/// <summary>
		/// PostTime here is the main looper's virtual clock in milliseconds, not wall-clock
		/// milliseconds since the epoch as on Android.
		/// </summary>
		internal StatusBarNotification(string tag, int id, Android.App.Notification notification) { Tag = tag; Id = id; Notification = notification; PostTime = Android.OS.Looper.MainLooper.Now; }
		public string Tag { get; }
		public int Id { get; }
		public Android.App.Notification Notification { get; }
		public long PostTime { get; }
	}
}

namespace Android.App
{
	/// <summary>The time-picking dialog (the code names it in a using alias).</summary>
	public partial class TimePickerDialog : AlertDialog
	{
		protected TimePickerDialog(Context context) : base(context) { }
	}
}
