// Stand-in for the SweetAlert dialogs (Android.SweetAlerts, an interactive-alert library): an alert
// is a dialog on top of the activity that Init names, with its title, its style, its message and
// its buttons. A button runs its action and the alert closes when the action says so (or has
// none); closing runs the config's DismissAction. Disposing the handle closes the alert.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Android.SweetAlerts
{
	public enum InteractiveAlertStyle { None, Basic, NoImage, Success, Error, Warning, Info, Question, Confirm, Progress, Constant }

	public partial class InteractiveActionButton
	{
		public string Title { get; set; }
		/// <summary>Runs on a tap; true closes the alert.</summary>
		public Func<bool> Action { get; set; }
	}

	public partial class InteractiveAlertConfig
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public InteractiveAlertStyle Style { get; set; }
		public bool IsCancellable { get; set; } = true;
		public bool IsSelectableText { get; set; }
		public bool IsEditableText { get; set; }
		public Typeface Font { get; set; }
		public Action DismissAction { get; set; }
		public InteractiveActionButton OkButton { get; set; }
		public InteractiveActionButton CancelButton { get; set; }
	}

	public partial class InteractiveAlerts
	{
		static Func<AndroidX.AppCompat.App.AppCompatActivity> topActivity;
		public static InteractiveAlerts Instance { get; } = new InteractiveAlerts();

		/// <summary>Names the activity that the next alerts show on.</summary>
		public static void Init(Func<AndroidX.AppCompat.App.AppCompatActivity> topActivityFunc) => topActivity = topActivityFunc;

		public IDisposable ShowAlert(InteractiveAlertConfig config)
		{
			var activity = topActivity?.Invoke() ?? throw new InvalidOperationException("InteractiveAlerts.Init was not given an activity");
			var dialog = new AlertDialog(activity, config);
			dialog.Show();
			return dialog;
		}

		/// <summary>The alert's dialog: a column of its style, message and buttons.</summary>
		sealed class AlertDialog : Dialog, IDisposable
		{
			public AlertDialog(Context context, InteractiveAlertConfig config) : base(context)
			{
				SetTitle(config.Title);
				SetCancelable(config.IsCancellable);
				var content = new LinearLayout(context) { Orientation = Orientation.Vertical };
				if (config.Style != InteractiveAlertStyle.None && config.Style != InteractiveAlertStyle.NoImage && config.Style != InteractiveAlertStyle.Basic)
					content.AddView(new TextView(context) { Text = config.Style.ToString().ToLowerInvariant(), Typeface = config.Font });
				if (!string.IsNullOrEmpty(config.Message))
					content.AddView(config.IsEditableText ? new EditText(context) { Text = config.Message, Typeface = config.Font } : new TextView(context) { Text = config.Message, Typeface = config.Font });
				var buttons = new LinearLayout(context) { Orientation = Orientation.Horizontal };
				foreach (var button in new[] { config.OkButton, config.CancelButton })
				{
					if (button == null)
						continue;
					// A button given no title reads OK, as the library's default button does.
					var view = new Button(context) { Text = string.IsNullOrEmpty(button.Title) ? "OK" : button.Title, Typeface = config.Font };
					view.Click += (s, e) =>
					{
						if (button.Action == null || button.Action())
							Dismiss();
					};
					buttons.AddView(view);
				}
				content.AddView(buttons);
				SetContentView(content);
				DismissEvent += (s, e) => config.DismissAction?.Invoke();
			}

			void IDisposable.Dispose() => Dismiss();
		}
	}
}
