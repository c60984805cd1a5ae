// Stand-in for AndroidX.AppCompat: AppCompatActivity with its support action bar (the toolbar it
// is given), the AppCompat AlertDialog (a dialog on top: title, message and its buttons, each
// raising its handler and closing it) and the AppCompat widgets, which keep their state as their
// Android.Widget bases do.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
	public partial class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
	{
		/// <summary>The toolbar becomes the action bar; headless, it has nothing more to show than the toolbar itself.</summary>
		public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { }
		/// <summary>Up goes nowhere: no activity names a parent.</summary>
		public virtual bool OnSupportNavigateUp() => false;
	}

	public partial class AlertDialog : Android.App.Dialog
	{
		readonly LinearLayout content;
		readonly TextView messageView;
		readonly LinearLayout buttons;

		protected AlertDialog(Context context) : base(context)
		{
			content = new LinearLayout(context) { Orientation = Orientation.Vertical };
			messageView = new TextView(context);
			buttons = new LinearLayout(context) { Orientation = Orientation.Horizontal };
			content.AddView(messageView);
			content.AddView(buttons);
			SetContentView(content);
		}

		public void SetMessage(string message) => messageView.Text = message;

		void AddButton(string text, EventHandler<DialogClickEventArgs> handler, int which)
		{
			if (text == null)
				return;
			var button = new Button(Context) { Text = text };
			button.Click += (s, e) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs(which));
				Dismiss();
			};
			buttons.AddView(button);
		}

		public partial class Builder : Java.Lang.Object
		{
			readonly Context context;
			string title, message;
			readonly List<(string text, EventHandler<DialogClickEventArgs> handler, int which)> buttonList = new List<(string, EventHandler<DialogClickEventArgs>, int)>();

			public Builder(Context context) { this.context = context; }

			public Builder SetTitle(string title) { this.title = title; return this; }
			public Builder SetMessage(string message) { this.message = message; return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { buttonList.Add((text, handler, (int)DialogButtonType.Neutral)); return this; }

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				dialog.SetTitle(title);
				dialog.SetMessage(message);
				foreach (var b in buttonList)
					dialog.AddButton(b.text, b.handler, b.which);
				return dialog;
			}
		}
	}
}

namespace AndroidX.AppCompat.Widget
{
	public partial class Toolbar : ViewGroup
	{
		public Toolbar(Context context) : base(context) { }
		public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class SwitchCompat : CompoundButton
	{
		public SwitchCompat(Context context) : base(context) { }
		public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class AppCompatSpinner : Spinner
	{
		public AppCompatSpinner(Context context) : base(context) { }
		public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public partial class LinearLayoutCompat : ViewGroup
	{
		public LinearLayoutCompat(Context context) : base(context) { }
		public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
