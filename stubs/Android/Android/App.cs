// Stand-in for Android.App: activities run their lifecycle on the device stand-in, dialogs show
// on top of their activity.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	public partial class Application : ContextWrapper
	{
		public Application() { }
		public Application(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		public static Context Context { get; internal set; }
		public virtual void OnCreate() { }
	}

	public partial class Activity : ContextWrapper
	{
		internal readonly List<Dialog> dialogs = new List<Dialog>();
		View content;

		public Activity()
		{
			Window = new Window(this) { DecorView = new Android.Widget.FrameLayout(this) { Id = Android.Resource.Id.Content } };
		}

		public Intent Intent { get; set; }
		public Window Window { get; }
		public IWindowManager WindowManager => WindowManagerImpl.Instance;
		public LayoutInflater LayoutInflater => LayoutInflater.From(this);
		public bool IsFinishing { get; internal set; }
		public bool IsDestroyed { get; internal set; }
		/// <summary>The root of what SetContentView put on the screen.</summary>
		public View ContentView => content;
		internal int RequestCodeFromCaller { get; set; } = -1;
		internal Activity Caller { get; set; }
		internal Result ResultCode { get; private set; } = Result.Canceled;
		internal Intent ResultData { get; private set; }

		public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null, false));
		/// <summary>The view goes into the window's content frame (android.R.id.content), as on Android.</summary>
		public virtual void SetContentView(View view)
		{
			var frame = new Android.Widget.FrameLayout(this) { Id = Android.Resource.Id.Content };
			frame.AddView(view);
			content = frame;
			Window.DecorView = frame;
		}
		public View FindViewById(int id) => content?.FindViewById(id);
		public T FindViewById<T>(int id) where T : View => (T)content?.FindViewById(id);

		protected internal virtual void OnCreate(Bundle savedInstanceState) { }
		protected internal virtual void OnStart() { }
		protected internal virtual void OnRestart() { }
		protected internal virtual void OnResume() { }
		protected internal virtual void OnPause() { }
		protected internal virtual void OnStop() { }
		protected internal virtual void OnDestroy() { }
		protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnBackPressed() => Finish();

		public virtual void Finish() => Android.StandIn.Device.Finish(this);
		public void SetResult(Result resultCode) => SetResult(resultCode, null);
		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
		/// <summary>
		/// Always posts the action to the main looper, even when called on it, unlike Android,
		/// which runs it at once when already on the UI thread.
		/// </summary>
		public void RunOnUiThread(Action action) => Looper.MainLooper.Post(action);
		public void RunOnUiThread(Java.Lang.IRunnable action) => Looper.MainLooper.Post(action.Run);
		public override void StartActivity(Intent intent) => Android.StandIn.Device.StartActivity(this, intent, null);
		public virtual void StartActivityForResult(Intent intent, int requestCode) => Android.StandIn.Device.StartActivity(this, intent, requestCode);
		public virtual void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

		/// <summary>The dialogs shown on top of it, the newest last.</summary>
		public IReadOnlyList<Dialog> Dialogs => dialogs;
	}

	public partial class Dialog : Java.Lang.Object, IDialogInterface
	{
		public Dialog(Context context) { Context = context; Window = new Window(context); }
		/// <summary>
		/// The theme is ignored in this stub, unlike Android, which styles the dialog with it.
		/// </summary>
		public Dialog(Context context, int themeResId) : this(context) { }
		public Context Context { get; }
		public Window Window { get; }
		public bool IsShowing { get; private set; }
		public string Title { get; private set; }
		public bool Cancelable { get; private set; } = true;
		/// <summary>The fragment that shows it, if any.</summary>
		internal object Owner { get; set; }
		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;

		public virtual void SetTitle(string title) => Title = title;
		public void SetCancelable(bool flag) => Cancelable = flag;
		/// <summary>
		/// The view becomes the window's whole decor view with no content frame around it, unlike
		/// Android, which puts it inside the window's content frame.
		/// </summary>
		public void SetContentView(View view) => Window.DecorView = view;
		public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(Context).Inflate(layoutResID, null, false));
		public T FindViewById<T>(int id) where T : View => (T)Window.DecorView?.FindViewById(id);

		public virtual void Show()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			((Context as Activity)?.Host ?? Android.StandIn.Device.Top)?.dialogs.Add(this);
			Shown();
		}

		partial void Shown();

		public virtual void Dismiss()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			foreach (var activity in Android.StandIn.Device.Activities)
				activity.dialogs.Remove(this);
			DismissEvent?.Invoke(this, EventArgs.Empty);
		}

		public virtual void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			Dismiss();
		}
	}
}
