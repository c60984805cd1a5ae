// Stand-in for FloatingActionMenu (Clans.Fab): a menu button that opens and closes a column of
// floating buttons. Its buttons are invisible while it is closed; a tap on the menu (its menu
// button) goes to the menu-button listener, or toggles the menu when there is none.
using Android.Content;
using Android.Views;

namespace Clans.Fab
{
	public partial class FloatingActionButton : Android.Widget.ImageButton
	{
		public FloatingActionButton(Context context) : base(context) { }
		public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class FloatingActionMenu : ViewGroup
	{
		readonly FloatingActionButton menuButton;
		View.IOnClickListener menuButtonListener;

		public FloatingActionMenu(Context context) : this(context, null) { }
		public FloatingActionMenu(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			menuButton = new FloatingActionButton(context);
			base.AddView(menuButton, -1);
		}

		public bool IsOpened { get; private set; }
		public bool ClosedOnTouchOutside { get; private set; }

		public override void AddView(View child, int index)
		{
			child.Visibility = IsOpened ? ViewStates.Visible : ViewStates.Invisible;
			base.AddView(child, index);
		}

		public void SetOnMenuButtonClickListener(View.IOnClickListener listener) => menuButtonListener = listener;
		public void SetClosedOnTouchOutside(bool close) => ClosedOnTouchOutside = close;

		internal override void OnClick()
		{
			if (menuButtonListener != null)
				menuButtonListener.OnClick(menuButton);
			else
				Toggle(true);
		}

		public void Close(bool animate) => Show(false);
		public void Toggle(bool animate) => Show(!IsOpened);

		void Show(bool open)
		{
			IsOpened = open;
			for (int i = 0; i < ChildCount; i++)
				if (GetChildAt(i) != menuButton)
					GetChildAt(i).Visibility = open ? ViewStates.Visible : ViewStates.Invisible;
		}

		public override string ScreenState => IsOpened ? "(open)" : "(closed)";
	}
}
