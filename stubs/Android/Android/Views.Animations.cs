// Stand-in for Android.Views.Animations and Android.Views.InputMethods: view animations loaded
// from the app's anim XML (their duration and repeat count), whose start and end are raised on the
// main looper as the virtual clock passes their duration; the soft keyboard, which is shown or
// hidden for the view that has focus.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.OS;

namespace Android.Views.Animations
{
	public enum RepeatMode { Restart = 1, Reverse = 2 }

	public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

	public abstract partial class Animation : Java.Lang.Object
	{
		public const int Infinite = -1;
		int runs;

		public long Duration { get; set; }
		public long StartOffset { get; set; }
		public int RepeatCount { get; set; }
		public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
		public bool HasStarted { get; private set; }
		public bool HasEnded { get; private set; }

		public event EventHandler<AnimationStartEventArgs> AnimationStart;
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		/// <summary>Starts it on a view: start at once after its offset, end when every repeat has passed; an endless one runs until it is cancelled.</summary>
		internal void Run(View view)
		{
			int run = ++runs;
			HasStarted = false;
			HasEnded = false;
			var looper = Looper.MainLooper;
			looper.Post(() =>
			{
				if (run != runs)
					return;
				HasStarted = true;
				AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
				if (RepeatCount == Infinite)
					return;
				looper.Post(() =>
				{
					if (run != runs)
						return;
					HasEnded = true;
					AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
				}, Duration * (RepeatCount + 1));
			}, StartOffset);
		}

		public void Cancel()
		{
			bool running = HasStarted && !HasEnded;
			runs++;
			if (running)
			{
				HasEnded = true;
				AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
			}
		}
	}

	public partial class AnimationStartEventArgs : EventArgs
	{
		public AnimationStartEventArgs(Animation animation) { Animation = animation; }
		public Animation Animation { get; }
	}

	public partial class AnimationEndEventArgs : EventArgs
	{
		public AnimationEndEventArgs(Animation animation) { Animation = animation; }
		public Animation Animation { get; }
	}

	public partial class AlphaAnimation : Animation
	{
		public AlphaAnimation(float fromAlpha, float toAlpha) { FromAlpha = fromAlpha; ToAlpha = toAlpha; }
		public float FromAlpha { get; }
		public float ToAlpha { get; }
	}

	public partial class RotateAnimation : Animation
	{
		public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { FromDegrees = fromDegrees; ToDegrees = toDegrees; }
		public float FromDegrees { get; }
		public float ToDegrees { get; }
	}

	/// <summary>An animation read from an anim XML file: its longest child's duration and offset, or its own.</summary>
	internal sealed partial class XmlAnimation : Animation
	{
		internal XmlAnimation(XElement root)
		{
			XNamespace android = Android.StandIn.AttributeSet.AndroidNamespace;
			long Number(XElement e, string name) => long.TryParse(Android.StandIn.ResourceTable.Resolve((string)e.Attribute(android + name)), out var v) ? v : 0;
			var parts = new[] { root }.Concat(root.Descendants()).ToList();
			Duration = parts.Max(e => Number(e, "startOffset") + Number(e, "duration"));
			var repeat = parts.Select(e => (string)e.Attribute(android + "repeatCount")).FirstOrDefault(v => v != null);
			RepeatCount = repeat == "infinite" || repeat == "-1" ? Infinite : int.TryParse(repeat, out var r) ? r : 0;
		}

	}

	public partial class AnimationUtils : Java.Lang.Object
	{
		public static Animation LoadAnimation(Context context, int id)
		{
			var document = Android.StandIn.ResourceTable.Xml(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
			return new XmlAnimation(document.Root);
		}
	}

	/// <summary>The animation a view group gives each child as it is laid out.</summary>
	public partial class LayoutAnimationController : Java.Lang.Object
	{
		public LayoutAnimationController(Animation animation) : this(animation, 0.5f) { }
		public LayoutAnimationController(Animation animation, float delay) { Animation = animation; Delay = delay; }
		public Animation Animation { get; set; }
		public float Delay { get; set; }
	}
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

	/// <summary>The soft keyboard: shown for a view, hidden for a window.</summary>
	public partial class InputMethodManager : Java.Lang.Object
	{
		protected InputMethodManager() { }
		public bool IsKeyboardShown { get; private set; }

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			bool was = IsKeyboardShown;
			IsKeyboardShown = false;
			return was && windowToken != null;
		}

	}
}
