// Stand-in for Google.Android.Material.Snackbar: a snackbar needs a frame to show in (the nearest
// CoordinatorLayout, else the activity's content frame or the outermost frame above the view); once
// shown, the device's screen reports its message once, as it does a toast's.
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Snackbar
{
	public partial class Snackbar : Java.Lang.Object
	{
		public const int LengthShort = -1;
		public const int LengthLong = 0;

		Snackbar(ViewGroup parent, string text, int duration)
		{
			Parent = parent;
			Text = text;
			Duration = duration;
		}

		internal ViewGroup Parent { get; }
		internal string Text { get; }
		internal int Duration { get; }

		/// <summary>The snackbar for the frame that holds the view: a CoordinatorLayout, or the content frame.</summary>
		public static Snackbar Make(View view, string text, int duration)
		{
			ViewGroup fallback = null;
			for (var v = view; v != null; v = v.Parent as View)
			{
				if (v is AndroidX.CoordinatorLayout.Widget.CoordinatorLayout coordinator)
					return new Snackbar(coordinator, text, duration);
				if (v is FrameLayout frame)
				{
					if (frame.Id == global::Android.Resource.Id.Content)
						return new Snackbar(frame, text, duration);
					fallback = frame;
				}
			}
			if (fallback == null)
				throw new Java.Lang.IllegalArgumentException("No suitable parent found from the given view. Please provide a valid view.");
			return new Snackbar(fallback, text, duration);
		}

		public void Show() => global::Android.StandIn.Device.Record(this);
	}
}

namespace Android.StandIn
{
	public static partial class Device
	{
		internal static void Record(Google.Android.Material.Snackbar.Snackbar snackbar) => events.Add("snackbar \"" + snackbar.Text + "\"");
	}
}
