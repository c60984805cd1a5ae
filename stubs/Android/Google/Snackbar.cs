// Stand-in for Google.Android.Material.Snackbar: the message shows at the foot of the activity's
// content frame (or the nearest CoordinatorLayout) until it is dismissed or the next snackbar takes
// its place, as only one shows at a time; the virtual clock would end its timeout before anyone saw it.
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Snackbar
{
	public partial class Snackbar : Java.Lang.Object
	{
		public const int LengthIndefinite = -2;
		public const int LengthShort = -1;
		public const int LengthLong = 0;

		static Snackbar current;
		readonly ViewGroup parent;
		readonly SnackbarLayout view;

		Snackbar(ViewGroup parent, string text, int duration)
		{
			this.parent = parent;
			Duration = duration;
			view = new SnackbarLayout(parent.Context) { Text = text };
		}

		public int Duration { get; set; }
		public View View => view;
		public bool IsShown => view.Parent != null;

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

		public void Show()
		{
			current?.Dismiss();
			current = this;
			parent.AddView(view);
		}

		public void Dismiss()
		{
			if (current == this)
				current = null;
			parent.RemoveView(view);
		}

		public partial class SnackbarLayout : TextView
		{
			public SnackbarLayout(Context context) : base(context) { }
			public override string ScreenState => "snackbar " + base.ScreenState;
		}
	}
}
