// Stand-in for the rest of Android.Views: the view's position, focus, listeners and touch, its
// property animator (the end action runs on the main looper once the duration has passed on the
// virtual clock), menus inflated from the app's menu XML (the device chooses their items), and the
// window's size and insets.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
	public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }

	public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

	public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4 }

	public partial class View
	{
		float x, y;
		bool focused;
		ViewPropertyAnimator animator;

		public float Rotation { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public bool Selected { get; set; }
		public bool Focusable { get; set; } = true;
		public bool IsShown => Visibility == ViewStates.Visible && (Parent as View)?.IsShown != false;
		public LayoutDirection LayoutDirection { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public Android.Content.Res.Resources Resources => Context.Resources;
		public View RootView => Parent is View parent ? parent.RootView : this;
		/// <summary>The window's token while the view is on the screen.</summary>
		public Android.OS.IBinder WindowToken => IsAttachedToWindow ? Android.OS.Binder.Window : null;
		public bool IsAttachedToWindow => Android.StandIn.Device.IsOnScreen(this);
		public Animations.Animation Animation { get; private set; }
		/// <summary>Its top within its parent: views are not laid out, so 0.</summary>
		public int Top => 0;

		public float GetX() => x + TranslationX;
		public float GetY() => y + TranslationY;
		public void SetX(float value) => x = value - TranslationX;
		public void SetY(float value) => y = value - TranslationY;

		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<TouchEventArgs> Touch;

		IOnTouchListener touchListener;
		public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;

		/// <summary>A touch reaches the touch listener, then the Touch handlers; true when one took it.</summary>
		public bool DispatchTouchEvent(MotionEvent e)
		{
			if (!Enabled)
				return false;
			if (touchListener != null && touchListener.OnTouch(this, e))
				return true;
			var handlers = Touch;
			if (handlers == null)
				return false;
			var args = new TouchEventArgs(true, e);
			handlers(this, args);
			return args.Handled;
		}

		public bool RequestFocus()
		{
			if (!Focusable || Visibility != ViewStates.Visible)
				return false;
			var activity = Android.StandIn.Device.Top;
			var old = activity?.Focused;
			if (old == this)
				return true;
			if (old != null)
				old.SetFocused(false);
			if (activity != null)
				activity.Focused = this;
			SetFocused(true);
			return true;
		}

		public void ClearFocus()
		{
			if (!focused)
				return;
			var activity = Android.StandIn.Device.Top;
			if (activity?.Focused == this)
				activity.Focused = null;
			SetFocused(false);
		}

		internal void SetFocused(bool value)
		{
			focused = value;
			FocusChange?.Invoke(this, new FocusChangeEventArgs(true, value));
		}

		public ViewPropertyAnimator Animate() => animator ??= new ViewPropertyAnimator(this);

		/// <summary>Starts the animation: its start now, its end after its duration on the main looper (an endless one never ends).</summary>
		public void StartAnimation(Animations.Animation animation)
		{
			Animation = animation;
			animation.Run(this);
		}

		public void ClearAnimation()
		{
			Animation?.Cancel();
			Animation = null;
		}

		/// <summary>Calls the click handlers directly, as callOnClick does: no tap, so no state change and no check of Enabled.</summary>
		public bool CallOnClick()
		{
			var handlers = Click;
			handlers?.Invoke(this, EventArgs.Empty);
			return handlers != null;
		}

		public void GetWindowVisibleDisplayFrame(Rect outRect) { outRect.Left = 0; outRect.Top = 0; outRect.Right = Display.WidthPixels; outRect.Bottom = Display.HeightPixels; }
		public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }

		public partial class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
			public bool Handled { get; set; }
			public bool HasFocus { get; }
		}

		public partial class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public interface IOnClickListener : Android.Runtime.IJavaObject
		{
			void OnClick(View v);
		}

		public interface IOnTouchListener : Android.Runtime.IJavaObject
		{
			bool OnTouch(View v, MotionEvent e);
		}
	}

	public partial class ViewGroup
	{
		public Animations.LayoutAnimationController LayoutAnimation { get; set; }
	}

	public partial class MotionEvent : Java.Lang.Object
	{
		internal MotionEvent(MotionEventActions action, float x, float y) { Action = action; RawX = x; RawY = y; }
		public MotionEventActions Action { get; }
		public float RawX { get; }
		public float RawY { get; }
	}

	/// <summary>The property animator of one view: values are set when the animation ends, after its duration on the virtual clock; start and end actions run on the main looper.</summary>
	public partial class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View view;
		long duration = 300, startDelay;
		readonly List<Action<View>> changes = new List<Action<View>>();
		Java.Lang.IRunnable startAction, endAction;
		int generation;

		internal ViewPropertyAnimator(View view) { this.view = view; }

		ViewPropertyAnimator Change(Action<View> change)
		{
			if (changes.Count == 0)
				view.Post(Start);
			changes.Add(change);
			return this;
		}

		public ViewPropertyAnimator Alpha(float value) => Change(v => v.Alpha = value);
		public ViewPropertyAnimator ScaleXBy(float value) => Change(v => v.ScaleX += value);
		public ViewPropertyAnimator X(float value) => Change(v => v.SetX(value));
		public ViewPropertyAnimator Y(float value) => Change(v => v.SetY(value));
		public ViewPropertyAnimator SetDuration(long value) { duration = value; return this; }
		public ViewPropertyAnimator WithLayer() => this;
		public ViewPropertyAnimator WithStartAction(Java.Lang.IRunnable runnable) { startAction = runnable; return this; }
		public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) { endAction = runnable; return this; }

		/// <summary>Runs the animation set up so far (at once when called, else on the next turn of the looper).</summary>
		public void Start()
		{
			if (changes.Count == 0 && startAction == null && endAction == null)
				return;
			var run = changes.ToList();
			var onStart = startAction;
			var onEnd = endAction;
			changes.Clear();
			startAction = null;
			endAction = null;
			int mine = generation;
			var looper = Android.OS.Looper.MainLooper;
			looper.Post(() =>
			{
				onStart?.Run();
				looper.Post(() =>
				{
					if (mine != generation)
						return;
					foreach (var change in run)
						change(view);
					onEnd?.Run();
				}, duration);
			}, startDelay);
		}

		/// <summary>Stops what is pending: its values are not set and its end action does not run.</summary>
		public void Cancel()
		{
			changes.Clear();
			startAction = null;
			endAction = null;
			generation++;
		}
	}

	/// <summary>A menu built by MenuInflater or by code; the device chooses an item by its id name or title.</summary>
	public interface IMenu : Android.Runtime.IJavaObject
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem FindItem(int id);
		IMenuItem GetItem(int index);
		int Size();
	}

	public interface IMenuItem : Android.Runtime.IJavaObject
	{
		int ItemId { get; }
		int GroupId { get; }
		int Order { get; }
		string TitleFormatted { get; }
		IMenuItem SetTitle(string title);
		IMenuItem SetTitle(int title);
		bool IsVisible { get; }
		IMenuItem SetVisible(bool visible);
		bool IsEnabled { get; }
		IMenuItem SetEnabled(bool enabled);
		bool IsChecked { get; }
		IMenuItem SetChecked(bool @checked);
		IMenuItem SetIcon(int iconRes);
		ISubMenu SubMenu { get; }
		bool HasSubMenu { get; }
	}

	public interface ISubMenu : IMenu { }

	public interface IContextMenu : IMenu
	{
		IContextMenu SetHeaderTitle(string title);
	}

	public interface IContextMenuContextMenuInfo : Android.Runtime.IJavaObject { }

	/// <summary>A menu's items, in order; a submenu is a menu of its own.</summary>
	internal partial class Menu : Java.Lang.Object, IContextMenu, ISubMenu
	{
		readonly Context context;
		internal readonly List<MenuItem> items = new List<MenuItem>();
		public Menu(Context context) { this.context = context; }
		public string HeaderTitle { get; private set; }

		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem(context, groupId, itemId, order, title);
			int index = items.FindLastIndex(i => i.Order <= order);
			items.Insert(index + 1, item);
			return item;
		}

		public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id) ?? items.Where(i => i.HasSubMenu).Select(i => i.SubMenu.FindItem(id)).FirstOrDefault(i => i != null);
		public IMenuItem GetItem(int index) => items[index];
		public int Size() => items.Count;
		public IContextMenu SetHeaderTitle(string title) { HeaderTitle = title; return this; }

		/// <summary>The visible item whose id name or title is the given text, looking into submenus too.</summary>
		internal MenuItem Choose(string text)
		{
			foreach (var item in items.Where(i => i.IsVisible))
			{
				if (item.TitleFormatted == text || (item.ItemId != 0 && Android.StandIn.ResourceTable.NameOf(item.ItemId) == text))
					return item;
				if (item.HasSubMenu && ((Menu)item.SubMenu).Choose(text) is MenuItem inner)
					return inner;
			}
			return null;
		}

		/// <summary>The menu as the screen shows it: one item a line, submenus indented.</summary>
		internal void Print(System.Text.StringBuilder sb, int depth)
		{
			foreach (var item in items.Where(i => i.IsVisible))
			{
				var id = item.ItemId != 0 ? Android.StandIn.ResourceTable.NameOf(item.ItemId) : null;
				sb.Append(' ', depth * 2).Append(id != null ? id + " " : "").Append('"').Append(item.TitleFormatted).Append('"').Append(item.IsEnabled ? "" : " (disabled)").Append(item.IsChecked ? " (checked)" : "").Append('\n');
				if (item.HasSubMenu)
					((Menu)item.SubMenu).Print(sb, depth + 1);
			}
		}
	}

	internal partial class MenuItem : Java.Lang.Object, IMenuItem
	{
		readonly Context context;
		public MenuItem(Context context, int groupId, int itemId, int order, string title) { this.context = context; GroupId = groupId; ItemId = itemId; Order = order; TitleFormatted = title; }
		public int ItemId { get; }
		public int GroupId { get; }
		public int Order { get; }
		public string TitleFormatted { get; private set; }
		public IMenuItem SetTitle(string title) { TitleFormatted = title; return this; }
		public IMenuItem SetTitle(int title) => SetTitle(context.GetString(title));
		public bool IsVisible { get; private set; } = true;
		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
		public bool IsEnabled { get; private set; } = true;
		public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
		public bool IsChecked { get; private set; }
		public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
		public int Icon { get; private set; }
		public IMenuItem SetIcon(int iconRes) { Icon = iconRes; return this; }
		public ISubMenu SubMenu { get; internal set; }
		public bool HasSubMenu => SubMenu != null;
	}

	/// <summary>Builds a menu from the app's menu XML: each item with its id, title, order, visibility and submenu.</summary>
	public partial class MenuInflater : Java.Lang.Object
	{
		readonly Context context;
		public MenuInflater(Context context) { this.context = context; }

		public void Inflate(int menuRes, IMenu menu)
		{
			var document = Android.StandIn.ResourceTable.Xml(menuRes) ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + menuRes.ToString("x"));
			Fill(document.Root, (Menu)menu, 0);
		}

		void Fill(System.Xml.Linq.XElement element, Menu menu, int groupId)
		{
			foreach (var child in element.Elements())
			{
				var attrs = new Android.StandIn.AttributeSet(child);
				if (child.Name.LocalName == "group")
				{
					Fill(child, menu, Android.StandIn.ResourceTable.IdOfReference(attrs.Android("id")));
					continue;
				}
				if (child.Name.LocalName != "item")
					continue;
				int order = int.TryParse(attrs.Android("orderInCategory"), out var o) ? o : 0;
				var item = (MenuItem)menu.Add(groupId, Android.StandIn.ResourceTable.IdOfReference(attrs.Android("id")), order, Android.StandIn.ResourceTable.Resolve(attrs.Android("title")));
				item.SetVisible(attrs.Android("visible") != "false");
				item.SetEnabled(attrs.Android("enabled") != "false");
				item.SetChecked(attrs.Android("checked") == "true");
				item.SetIcon(Android.StandIn.ResourceTable.IdOfReference(attrs.Android("icon")));
				var sub = child.Element("menu");
				if (sub != null)
				{
					var subMenu = new Menu(context);
					Fill(sub, subMenu, 0);
					item.SubMenu = subMenu;
				}
			}
		}
	}

	public partial class Window
	{
		public const int IdAndroidContent = Android.Resource.Id.Content;
		public View FindViewById(int id) => DecorView?.FindViewById(id);
	}

	public partial class WindowManagerLayoutParams
	{
		public GravityFlags Gravity { get; set; }
		public int WindowAnimations { get; set; }
	}

	/// <summary>The system bars' insets: a status bar at the top and a navigation bar at the bottom, as on a phone.</summary>
	public sealed partial class WindowInsets : Java.Lang.Object
	{
		/// <summary>The kinds of inset, as the masks GetInsets takes.</summary>
		public static partial class Type
		{
			public static int StatusBars() => 1;
			public static int NavigationBars() => 2;
			public static int DisplayCutout() => 128;
		}

		/// <summary>The insets of the kinds the mask names: the status bar at the top, the navigation bar at the bottom, no cutout.</summary>
		public Android.Graphics.Insets GetInsetsIgnoringVisibility(int typeMask) =>
			Android.Graphics.Insets.Of(0, (typeMask & Type.StatusBars()) != 0 ? StatusBarHeight : 0, 0, (typeMask & Type.NavigationBars()) != 0 ? NavigationBarHeight : 0);

		public const int StatusBarHeight = 63, NavigationBarHeight = 126;
	}
}

namespace Android.Views
{
	/// <summary>The window's size and insets: the whole display.</summary>
	public sealed partial class WindowMetrics : Java.Lang.Object
	{
		public Android.Graphics.Rect Bounds => new Android.Graphics.Rect(0, 0, Display.WidthPixels, Display.HeightPixels);
		public WindowInsets WindowInsets { get; } = new WindowInsets();
	}

	public partial interface IWindowManager
	{
		WindowMetrics CurrentWindowMetrics { get; }
	}

	internal sealed partial class WindowManagerImpl
	{
		public WindowMetrics CurrentWindowMetrics => new WindowMetrics();
	}
}

namespace Android.OS
{
	public interface IBinder : Android.Runtime.IJavaObject { }

	public partial class Binder : Java.Lang.Object, IBinder
	{
		/// <summary>The token of the device's one window.</summary>
		internal static readonly Binder Window = new Binder();
	}
}
