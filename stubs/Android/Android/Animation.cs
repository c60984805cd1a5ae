// Stand-in for Android.Animation: value animators run frame by frame on the main looper's
// virtual clock (a frame every 16 ms, accelerating then decelerating as Android's default
// interpolator does); each frame raises Update, the last one lands on the end value and is
// followed by AnimationEnd. An object animator also sets its target's property on each frame.
using System;
using System.Reflection;
using Android.OS;

namespace Android.Animation
{
	public abstract partial class Animator : Java.Lang.Object
	{
		public event EventHandler AnimationStart;
		public event EventHandler AnimationEnd;
		public event EventHandler AnimationCancel;

		public abstract long Duration { get; }
		public abstract bool IsRunning { get; }
		public abstract Animator SetDuration(long duration);
		public abstract void Start();
		public abstract void Cancel();

		protected void OnAnimationStart() => AnimationStart?.Invoke(this, EventArgs.Empty);
		protected void OnAnimationEnd() => AnimationEnd?.Invoke(this, EventArgs.Empty);
		protected void OnAnimationCancel() => AnimationCancel?.Invoke(this, EventArgs.Empty);
	}

	public partial class ValueAnimator : Animator
	{
		/// <summary>Virtual milliseconds between two frames.</summary>
		public const long FrameDelay = 16;

		private protected float[] floatValues;
		int[] intValues;
		long duration = 300;
		bool running;
		int generation;

		public event EventHandler<AnimatorUpdateEventArgs> Update;

		public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { floatValues = values };
		public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { intValues = values };

		/// <summary>The value of the current frame: a boxed float for OfFloat, a boxed int for OfInt.</summary>
		public object AnimatedValue { get; private set; }
		/// <summary>The interpolated fraction of the current frame, 0 to 1.</summary>
		public float AnimatedFraction { get; private set; }
		public override long Duration => duration;
		public override bool IsRunning => running;

		public override ValueAnimator SetDuration(long duration)
		{
			this.duration = duration;
			return this;
		}

		public override void Start()
		{
			int run = ++generation;
			running = true;
			long startedAt = Looper.MainLooper.Now;
			OnAnimationStart();
			void Frame()
			{
				if (run != generation)
					return;
				float t = duration == 0 ? 1 : Math.Min(1f, (Looper.MainLooper.Now - startedAt) / (float)duration);
				SetFrame(t);
				if (t >= 1)
				{
					running = false;
					generation++;
					OnAnimationEnd();
				}
				else
					Looper.MainLooper.Post(Frame, FrameDelay);
			}
			Looper.MainLooper.Post(Frame);
		}

		/// <summary>Stops where it stands; the cancel and then the end are reported, as on Android.</summary>
		public override void Cancel()
		{
			if (!running)
				return;
			running = false;
			generation++;
			OnAnimationCancel();
			OnAnimationEnd();
		}

		/// <summary>Jumps to the end value and reports the end.</summary>
		public void End()
		{
			if (!running)
				return;
			running = false;
			generation++;
			SetFrame(1);
			OnAnimationEnd();
		}

		void SetFrame(float t)
		{
			float fraction = t >= 1 ? 1 : (float)(Math.Cos((t + 1) * Math.PI) / 2.0) + 0.5f;
			AnimatedFraction = fraction;
			int count = floatValues?.Length ?? intValues?.Length ?? 0;
			if (count == 0)
				return;
			int segment = 0;
			float local = fraction;
			if (count > 1)
			{
				float scaled = fraction * (count - 1);
				segment = Math.Min(count - 2, (int)Math.Floor(scaled));
				local = scaled - segment;
			}
			if (floatValues != null)
				AnimatedValue = count == 1 ? floatValues[0] : floatValues[segment] + local * (floatValues[segment + 1] - floatValues[segment]);
			else
				AnimatedValue = count == 1 ? intValues[0] : (int)(intValues[segment] + local * (intValues[segment + 1] - intValues[segment]));
			OnFrame();
			Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
		}

		protected virtual void OnFrame() { }

		public partial class AnimatorUpdateEventArgs : EventArgs
		{
			public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
			public ValueAnimator Animation { get; }
		}
	}

	/// <summary>A value animator that sets a property of its target (e.g. "translationY" sets TranslationY) on every frame.</summary>
	public partial class ObjectAnimator : ValueAnimator
	{
		object target;
		string propertyName;

		public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
		{
			return new ObjectAnimator { target = target, propertyName = propertyName, floatValues = values };
		}

		public override ObjectAnimator SetDuration(long duration)
		{
			base.SetDuration(duration);
			return this;
		}

		/// <summary>A target without a settable property of that name is left alone, as Android only logs it.</summary>
		protected override void OnFrame()
		{
			if (target == null || string.IsNullOrEmpty(propertyName))
				return;
			var property = target.GetType().GetProperty(char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1), BindingFlags.Public | BindingFlags.Instance);
			if (property?.CanWrite == true && property.PropertyType == typeof(float))
				property.SetValue(target, AnimatedValue);
		}
	}
}
