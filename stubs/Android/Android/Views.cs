// Stand-in for Android.Views: views keep their state and raise their events when the device
// clicks or types; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Util
{
	public interface IAttributeSet : Android.Runtime.IJavaObject
	{
		string GetAttributeValue(string namespaceUri, string name);
		int AttributeCount { get; }
	}
}

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }

	public interface IViewParent : Android.Runtime.IJavaObject
	{
		IViewParent Parent { get; }
	}


	public partial class View : Java.Lang.Object, IViewParent
	{
		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context) { Attributes = attrs as Android.StandIn.AttributeSet; }

		public Context Context { get; }
		/// <summary>The attributes of the layout it was inflated from, if any.</summary>
		internal Android.StandIn.AttributeSet Attributes { get; }
		public int Id { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public bool Clickable { get; set; } = true;
		public float Alpha { get; set; } = 1;
		public Drawable Background { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public IViewParent Parent { get; internal set; }
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		/// <summary>
		/// MeasuredHeight and MeasuredWidth come from a positive layout size, else 0; on Android
		/// they hold what the last measure pass gave, and this stub has no measure pass.
		/// </summary>
		public virtual int MeasuredHeight => LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : 0;
		public virtual int MeasuredWidth => LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : 0;
		/// <summary>
		/// The size the view is laid out at, in pixels (the stand-in lays out no text): the size its
		/// layout gives; match_parent is the parent's (the screen's at the root); wrap_content holds
		/// the visible children, side by side along a LinearLayout's orientation and overlapping
		/// otherwise, a view without children being a 48-pixel square. A gone view has no size.
		/// </summary>
		public int Height => Laid(false, false);
		public int Width => Laid(true, false);

		int Laid(bool width, bool wrapped)
		{
			int size = Visibility == ViewStates.Gone ? 0 : (width ? LayoutParameters?.Width : LayoutParameters?.Height) ?? ViewGroup.LayoutParams.MatchParent;
			if (size == ViewGroup.LayoutParams.MatchParent && !wrapped)
				return Parent is View parent ? parent.Laid(width, false) : width ? Display.WidthPixels : Display.HeightPixels;
			if (size >= 0)
				return size;
			if (!(this is ViewGroup group) || group.ChildCount == 0)
				return 48;
			var sizes = group.Children.Select(child => child.Laid(width, true));
			return this is Android.Widget.LinearLayout linear && (linear.Orientation == Android.Widget.Orientation.Horizontal) == width ? sizes.Sum() : sizes.Max();
		}

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public bool HasOnClickListeners => Click != null;

		/// <summary>Raises Click, as a tap does; a disabled view takes no tap.</summary>
		public virtual bool PerformClick()
		{
			// Android's PerformClick runs the listener even on a disabled view, where being
			// disabled only stops taps during touch handling; this stub refuses the click instead.
			if (!Enabled)
				return false;
			var handlers = Click;
			OnClick();
			handlers?.Invoke(this, EventArgs.Empty);
			return handlers != null;
		}

		internal virtual void OnClick() { }

		/// <summary>Raises LongClick; when no handler takes it, a view registered for a context menu opens it.</summary>
		public bool PerformLongClick()
		{
			var handlers = LongClick;
			if (handlers != null)
			{
				var e = new LongClickEventArgs(true);
				handlers(this, e);
				if (e.Handled)
					return true;
			}
			return Android.StandIn.Device.OpenContextMenu(this);
		}

		public partial class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}

		public View FindViewById(int id) => Find(id);
		public T FindViewById<T>(int id) where T : View => (T)Find(id);

		/// <summary>
		/// Unset ids here are 0, and 0 never matches; on Android the unset id is NO_ID (-1), which
		/// is the id it never finds.
		/// </summary>
		internal virtual View Find(int id) => Id == id && id != 0 ? this : null;

		public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
		public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : new Drawable { ResourceId = resid };
		public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
		/// <summary>The stand-in is no renderer: the canvas's bitmap stays blank.</summary>
		public void Draw(Canvas canvas) { }
		public bool Post(Action action) { Android.OS.Looper.MainLooper.Post(action); return true; }
		public bool PostDelayed(Action action, long delayMillis) { Android.OS.Looper.MainLooper.Post(action, delayMillis); return true; }
		/// <summary>
		/// RequestLayout and Invalidate do nothing in this stub; on Android they schedule a layout
		/// pass and a redraw.
		/// </summary>
		public virtual void RequestLayout() { }
		public void Invalidate() { }

		/// <summary>What the device's screen shows of this view besides its id and type.</summary>
		public virtual string ScreenState => null;
	}

	public partial class ViewGroup : View
	{
		readonly List<View> children = new List<View>();
		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int ChildCount => children.Count;
		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
		internal IReadOnlyList<View> Children => children;

		public virtual void AddView(View child) => AddView(child, -1);
		/// <summary>
		/// A child that already has a parent is moved from that parent here; Android throws
		/// IllegalStateException instead.
		/// </summary>
		public virtual void AddView(View child, int index)
		{
			(child.Parent as ViewGroup)?.RemoveView(child);
			if (index < 0 || index > children.Count)
				children.Add(child);
			else
				children.Insert(index, child);
			child.Parent = this;
		}
		public virtual void AddView(View child, LayoutParams lp) { child.LayoutParameters = lp; AddView(child); }
		public virtual void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
		public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
		public void RemoveViewAt(int index) => RemoveView(children[index]);
		public int IndexOfChild(View child) => children.IndexOf(child);

		internal override View Find(int id)
		{
			var found = base.Find(id);
			if (found != null)
				return found;
			foreach (var child in children.ToList())
			{
				found = child.Find(id);
				if (found != null)
					return found;
			}
			return null;
		}

		public partial class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;
			public LayoutParams(int width, int height) { Width = width; Height = height; }
			public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		public partial class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public int LeftMargin, TopMargin, RightMargin, BottomMargin;
			public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	public partial class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;
		LayoutInflater(Context context) { this.context = context; }
		public static LayoutInflater From(Context context) => new LayoutInflater(context);
		public Context Context => context;
		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
		public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Android.StandIn.Inflater.Inflate(context, resource, root, attachToRoot);
	}

	public partial class Display : Java.Lang.Object
	{
		/// <summary>
		/// The display is a fixed 1080 by 2340 pixels, and GetSize takes a fixed 120 from the
		/// height; Android reports the device's own sizes.
		/// </summary>
		public const int WidthPixels = 1080, HeightPixels = 2340;
		public void GetRealSize(Point outSize) { outSize.X = WidthPixels; outSize.Y = HeightPixels; }
		public void GetSize(Point outSize) { outSize.X = WidthPixels; outSize.Y = HeightPixels - 120; }
		public int Width => WidthPixels;
		public int Height => HeightPixels;
	}

	public partial interface IWindowManager : Android.Runtime.IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal sealed partial class WindowManagerImpl : Java.Lang.Object, IWindowManager
	{
		public static readonly WindowManagerImpl Instance = new WindowManagerImpl();
		public Display DefaultDisplay { get; } = new Display();
	}

	public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams() : base(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) { }
	}

	public partial class Window : Java.Lang.Object
	{
		public Window(Context context) { Context = context; }
		public Context Context { get; }
		public View DecorView { get; internal set; }
		public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
		public bool RequestFeature(WindowFeatures featureId) { Features |= (int)featureId; return true; }
		public int Features { get; private set; }
		public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
		/// <summary>
		/// The drawable is ignored here; Android sets it as the window's background.
		/// </summary>
		public void SetBackgroundDrawable(Drawable drawable) { }
	}
}
