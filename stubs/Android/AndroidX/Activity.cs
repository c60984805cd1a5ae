// Stand-in for AndroidX.Activity: the back key goes to the enabled callbacks of the activity's
// OnBackPressedDispatcher, the newest first; with none, the activity goes back as before.
using System.Collections.Generic;
using System.Linq;

namespace AndroidX.Activity
{
	public partial class ComponentActivity : AndroidX.Lifecycle.ILifecycleOwner
	{
		OnBackPressedDispatcher dispatcher;
		AndroidX.Lifecycle.Lifecycle lifecycle;
		public OnBackPressedDispatcher OnBackPressedDispatcher => dispatcher ??= new OnBackPressedDispatcher(() => base.OnBackPressed());
		public AndroidX.Lifecycle.Lifecycle Lifecycle => lifecycle ??= new AndroidX.Lifecycle.Lifecycle(this);

		public override void OnBackPressed()
		{
			if (dispatcher != null)
				dispatcher.OnBackPressed();
			else
				base.OnBackPressed();
		}
	}

	public partial class OnBackPressedDispatcher : Java.Lang.Object
	{
		readonly System.Action fallback;
		readonly List<OnBackPressedCallback> callbacks = new List<OnBackPressedCallback>();
		internal OnBackPressedDispatcher(System.Action fallback) { this.fallback = fallback; }

		public void AddCallback(AndroidX.Lifecycle.ILifecycleOwner owner, OnBackPressedCallback onBackPressedCallback) => callbacks.Add(onBackPressedCallback);

		public void OnBackPressed()
		{
			var callback = callbacks.LastOrDefault(c => c.Enabled);
			if (callback != null)
				callback.HandleOnBackPressed();
			else
				fallback();
		}
	}

	public abstract partial class OnBackPressedCallback : Java.Lang.Object
	{
		protected OnBackPressedCallback(bool enabled) { Enabled = enabled; }
		public bool Enabled { get; set; }
		public abstract void HandleOnBackPressed();
	}
}

namespace AndroidX.Lifecycle
{
	public interface ILifecycleOwner : Android.Runtime.IJavaObject
	{
		Lifecycle Lifecycle { get; }
	}

	/// <summary>The lifecycle of an activity, handed to the adapters that host fragments in it.</summary>
	public partial class Lifecycle : Java.Lang.Object
	{
		internal Lifecycle(ILifecycleOwner owner) { Owner = owner; }
		internal ILifecycleOwner Owner { get; }
	}
}
