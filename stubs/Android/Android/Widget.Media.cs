// Stand-in for Android.Widget's video view and media controller: the video view plays its URI
// through a MediaPlayer (the media stand-in's clock-driven player); the media controller shows over
// its anchor the position of the player it controls, for the device's screen.
using System;
using Android.Content;
using Android.Media;
using Android.Views;

namespace Android.Widget
{
	/// <summary>Plays a video: SetVideoURI prepares a player for it, Start plays it, StopPlayback releases it.</summary>
	public partial class VideoView : View, MediaController.IMediaPlayerControl
	{
		MediaPlayer player;
		MediaController controller;
		bool startWhenPrepared;
		bool prepared;

		public VideoView(Context context) : base(context) { }
		public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public Android.Net.Uri VideoUri { get; private set; }
		public event EventHandler Prepared;
		public event EventHandler Completion;

		public void SetVideoURI(Android.Net.Uri uri)
		{
			Release();
			VideoUri = uri;
			player = new MediaPlayer();
			player.Prepared += (s, e) =>
			{
				prepared = true;
				Prepared?.Invoke(this, EventArgs.Empty);
				controller?.SetEnabled(true);
				if (startWhenPrepared)
					player.Start();
			};
			player.Completion += (s, e) => Completion?.Invoke(this, EventArgs.Empty);
			player.SetDataSource(Context, uri);
			player.PrepareAsync();
		}

		public void SetMediaController(MediaController controller)
		{
			this.controller?.Hide();
			this.controller = controller;
			controller?.SetMediaPlayer(this);
			controller?.SetAnchorView(Parent as View ?? this);
		}

		public void Start()
		{
			if (player != null && prepared)
				player.Start();
			startWhenPrepared = true;
		}

		public void Pause()
		{
			if (player != null && prepared && player.IsPlaying)
				player.Pause();
			startWhenPrepared = false;
		}

		public void StopPlayback()
		{
			if (player == null)
				return;
			player.Stop();
			Release();
		}

		void Release()
		{
			player?.Release();
			player = null;
			prepared = false;
			startWhenPrepared = false;
		}

		public void SeekTo(int msec)
		{
			if (player != null && prepared)
				player.SeekTo(msec);
		}

		public bool IsPlaying => player != null && prepared && player.IsPlaying;
		public int Duration => player != null && prepared ? player.Duration : -1;
		public int CurrentPosition => player != null && prepared ? player.CurrentPosition : 0;
		public int BufferPercentage => player != null ? 100 : 0;
		public int AudioSessionId => player?.AudioSessionId ?? 0;
		public bool CanPause() => true;
		public bool CanSeekBackward() => true;
		public bool CanSeekForward() => true;

		public override string ScreenState => VideoUri == null ? null : (IsPlaying ? "playing " : "stopped ") + VideoUri + " " + CurrentPosition + "/" + Duration + " ms";
	}

	/// <summary>The play/pause and position bar over a player: it shows the player's state while it is shown.</summary>
	public partial class MediaController : FrameLayout
	{
		IMediaPlayerControl player;
		View anchor;

		public MediaController(Context context) : base(context) { Visibility = ViewStates.Gone; }
		public MediaController(Context context, IAttributeSet attrs) : base(context, attrs) { Visibility = ViewStates.Gone; }

		public bool IsShowing { get; private set; }
		public void SetMediaPlayer(IMediaPlayerControl player) => this.player = player;
		internal void SetEnabled(bool enabled) => Enabled = enabled;

		/// <summary>Puts the controller over its anchor: in the anchor's parent, at the end.</summary>
		public virtual void SetAnchorView(View view)
		{
			anchor = view;
			(Parent as ViewGroup)?.RemoveView(this);
			(view as ViewGroup ?? view?.Parent as ViewGroup)?.AddView(this);
		}

		public virtual void Show() => Show(3000);

		/// <summary>Shows it; after the timeout (0: until hidden) it hides itself.</summary>
		public virtual void Show(int timeout)
		{
			if (anchor == null)
				return;
			// As on Android (updatePausePlay), showing reads the player's state.
			_ = player?.IsPlaying;
			IsShowing = true;
			Visibility = ViewStates.Visible;
			if (timeout > 0)
				PostDelayed(Hide, timeout);
		}

		public virtual void Hide()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			Visibility = ViewStates.Gone;
		}

		public override string ScreenState => player == null ? null : (player.IsPlaying ? "[pause] " : "[play] ") + player.CurrentPosition + "/" + player.Duration + " ms";

		public interface IMediaPlayerControl : Android.Runtime.IJavaObject
		{
			int AudioSessionId { get; }
			int BufferPercentage { get; }
			int CurrentPosition { get; }
			int Duration { get; }
			bool IsPlaying { get; }
			bool CanPause();
			bool CanSeekBackward();
			bool CanSeekForward();
			void Pause();
			void SeekTo(int pos);
			void Start();
		}
	}
}
