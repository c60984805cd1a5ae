// The device stand-in, continued: intents that name no class (the app's own intent filters, then
// the apps outside it: a browser, a viewer, a share sheet, and what other stand-ins register, such
// as the camera), the launch flags that clear the stack, touches, menus (the options menu and
// context menus) and dialog buttons chosen by the user, and the toasts, notifications and outside launches
// that the screen reports once each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
	public static partial class Device
	{
		/// <summary>An app outside this one: given the intent, it answers with a result (and data) for the caller.</summary>
		public delegate (Result result, Intent data) OutsideApp(Intent intent);

		/// <summary>The apps outside this one, by the action they answer. A browser opens http(s) links; a viewer opens files; a share sheet sends; the store opens an app's page; a file picker picks.</summary>
		public static readonly Dictionary<string, OutsideApp> OutsideApps = new Dictionary<string, OutsideApp>
		{
			{ Intent.ActionView, intent => (Result.Canceled, null) },
			{ Intent.ActionSend, intent => (Result.Canceled, null) },
			// The app store (Bazaar): an app's page, bazaar://details?id=<package>.
			{ Intent.ActionEdit, intent => (Result.Canceled, null) },
			{ Android.Provider.MediaStore.ActionImageCapture, Camera.TakePicture },
			{ Intent.ActionGetContent, DocumentPicker.Pick },
		};

		/// <summary>The apps installed besides this one, by package, with their version: a browser.</summary>
		public static readonly Dictionary<string, string> InstalledApps = new Dictionary<string, string>
		{
			{ "com.android.chrome", "120.0.6099.144" },
		};

		static readonly List<string> events = new List<string>();
		static int eventsShown;
		static readonly List<(Menu menu, Func<IMenuItem, bool> choose, string title)> menus = new List<(Menu, Func<IMenuItem, bool>, string)>();

		/// <summary>What was asked of the apps outside this one, in order.</summary>
		public static readonly List<Intent> OutsideLaunches = new List<Intent>();
		/// <summary>The toasts shown, in order.</summary>
		public static readonly List<Toast> Toasts = new List<Toast>();
		/// <summary>The notifications posted, in order.</summary>
		public static readonly List<Android.Service.Notification.StatusBarNotification> Notifications = new List<Android.Service.Notification.StatusBarNotification>();

		static XDocument manifest;
		/// <summary>The app's AndroidManifest.xml, from the assembly that holds its Resource class.</summary>
		public static XDocument Manifest
		{
			get
			{
				if (manifest != null)
					return manifest;
				foreach (var assembly in AppAssemblies())
					using (var stream = assembly.GetManifestResourceStream("AndroidManifest.xml"))
						if (stream != null)
							return manifest = XDocument.Load(stream);
				return null;
			}
		}

		static IEnumerable<Assembly> AppAssemblies() =>
			AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>()?.IsApplication == true);

		static IEnumerable<Type> AppTypes()
		{
			foreach (var assembly in AppAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var type in types)
					yield return type;
			}
		}

		/// <summary>The activity marked MainLauncher.</summary>
		public static Type LauncherActivity => AppTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true);

		/// <summary>The receivers the app declares for an action.</summary>
		internal static IEnumerable<Type> DeclaredReceivers(string action) =>
			AppTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
				&& t.GetCustomAttribute<BroadcastReceiverAttribute>(false) != null
				&& t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions.Contains(action)));

		/// <summary>The app's activity whose intent filter takes the intent's action, categories and data (scheme, host, path prefix), or null.</summary>
		internal static Type ResolveImplicit(Intent intent)
		{
			if (intent.Action == null)
				return null;
			var data = intent.Data;
			foreach (var type in AppTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract))
				foreach (var filter in type.GetCustomAttributes<IntentFilterAttribute>(false))
				{
					if (!filter.Actions.Contains(intent.Action))
						continue;
					if (intent.Categories.Any(c => filter.Categories == null || !filter.Categories.Contains(c)))
						continue;
					if (filter.DataScheme != null)
					{
						if (data == null || !string.Equals(data.Scheme, filter.DataScheme, StringComparison.Ordinal))
							continue;
						if (filter.DataHost != null && !string.Equals(data.Host, filter.DataHost, StringComparison.OrdinalIgnoreCase))
							continue;
						if (filter.DataPathPrefix != null && !(data.Path ?? "").StartsWith(filter.DataPathPrefix, StringComparison.Ordinal))
							continue;
					}
					else if (data != null)
						continue;
					return type;
				}
			return null;
		}

		/// <summary>True when an app outside this one answers the intent.</summary>
		internal static bool AnswersExternally(Intent intent) =>
			intent.Action == Intent.ActionChooser || (intent.Action != null && OutsideApps.ContainsKey(intent.Action));

		/// <summary>Hands the intent to the app outside that answers it; its result comes back to the caller on the looper.</summary>
		static void StartOutside(Activity caller, Intent intent, int? requestCode)
		{
			if (intent.Action == Intent.ActionChooser && intent.Extras.Get(Intent.ExtraIntent) is Intent target)
			{
				StartActivity(caller, target, requestCode);
				return;
			}
			if (intent.Action == null || !OutsideApps.TryGetValue(intent.Action, out var app))
				throw new ActivityNotFoundException("No Activity found to handle " + intent);
			Looper.MainLooper.Post(() =>
			{
				OutsideLaunches.Add(intent);
				events.Add("opened " + intent);
				caller?.Host.OnPause();
				var (result, data) = app(intent);
				// An activity that finished as it handed over (a survey opened for good) is not resumed.
				if (caller != null && !caller.IsFinishing)
					caller.Host.OnResume();
				if (caller != null && requestCode >= 0 && stack.Contains(caller.Host))
					caller.OnActivityResult(requestCode.Value, result, data);
			});
		}

		/// <summary>ClearTop finishes the activities above an open one of the same class, which takes the intent (recreated unless SingleTop); NewTask with ClearTask finishes them all. True when the open one took it.</summary>
		static bool ClearFor(Type type, Intent intent)
		{
			if ((intent.Flags & ActivityFlags.ClearTask) != 0 && (intent.Flags & ActivityFlags.NewTask) != 0)
			{
				foreach (var activity in stack.Where(a => !a.IsFinishing).ToList())
					DestroyNow(activity);
				return false;
			}
			if ((intent.Flags & ActivityFlags.ClearTop) == 0)
				return false;
			var existing = stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
			if (existing == null)
				return false;
			foreach (var above in stack.Skip(stack.IndexOf(existing) + 1).Where(a => !a.IsFinishing).ToList())
				DestroyNow(above);
			if ((intent.Flags & ActivityFlags.SingleTop) == 0)
			{
				DestroyNow(existing);
				return false;
			}
			existing.Intent = intent;
			existing.OnNewIntent(intent);
			existing.OnRestart();
			existing.OnStart();
			existing.OnResume();
			return true;
		}

		static void DestroyNow(Activity activity)
		{
			activity.IsFinishing = true;
			activity.OnPause();
			stack.Remove(activity);
			foreach (var dialog in activity.dialogs.ToList())
				dialog.Dismiss();
			activity.OnStop();
			activity.OnDestroy();
			activity.IsDestroyed = true;
		}

		/// <summary>True while the view is part of what the screen shows (an activity's content or a dialog's).</summary>
		internal static bool IsOnScreen(View view)
		{
			var root = view.RootView;
			return stack.Any(a => a.ContentView == root || a.Dialogs.Any(d => d.Window.DecorView == root));
		}

		/// <summary>The texts of a view and of the views inside it, on one line.</summary>
		internal static string TextOf(View view)
		{
			if (view == null)
				return null;
			var parts = new List<string>();
			void Walk(View v)
			{
				if (v.Visibility != ViewStates.Visible)
					return;
				if (v is TextView t && !string.IsNullOrEmpty(t.Text))
					parts.Add(t.Text);
				if (v is ViewGroup g)
					for (int i = 0; i < g.ChildCount; i++)
						Walk(g.GetChildAt(i));
			}
			Walk(view);
			return string.Join(" ", parts);
		}

		internal static void Record(Toast toast)
		{
			Toasts.Add(toast);
			events.Add("toast \"" + toast.Shown + "\"");
		}

		internal static void Record(Android.Service.Notification.StatusBarNotification posted)
		{
			Notifications.Add(posted);
			var extras = posted.Notification.Extras;
			var text = extras.GetString(Notification.ExtraBigText) ?? extras.GetString(Notification.ExtraText);
			events.Add("notification " + posted.Id + (posted.Tag != null ? " " + posted.Tag : "") + ": \"" + extras.GetString(Notification.ExtraTitle) + "\" \"" + text + "\"");
		}

		/// <summary>A long press on a view registered for a context menu: the activity fills the menu, which then shows on top.</summary>
		internal static bool OpenContextMenu(View view)
		{
			var activity = stack.LastOrDefault(a => a.contextMenuViews.Contains(view));
			if (activity == null)
				return false;
			var menu = new Menu(view.Context);
			activity.OnCreateContextMenu(menu, view, null);
			if (menu.Size() == 0)
				return false;
			menus.Add((menu, item => activity.OnContextItemSelected(item), menu.HeaderTitle ?? "context menu"));
			return true;
		}

		/// <summary>A finger on the visible view with this id name: down, move or up, at a point of the screen.</summary>
		public static void Touch(string idName, MotionEventActions action, float x = 0, float y = 0)
		{
			Find(idName).DispatchTouchEvent(new MotionEvent(action, x, y));
			Run();
		}

		/// <summary>Long-presses the visible view with this id name.</summary>
		public static void LongClick(string idName)
		{
			Find(idName).PerformLongClick();
			Run();
		}

		/// <summary>Long-presses list item n of a list (or the view with the child id name inside it).</summary>
		public static void LongItem(string listIdName, int position, string childIdName = null)
		{
			var list = Find(listIdName) as IScreenList ?? throw new ArgumentException(listIdName + " is no list");
			var itemView = list.ShowItem(position) ?? throw new ArgumentException("No item " + position + " in " + listIdName);
			var target = childIdName == null ? itemView : FindVisible(itemView, ResourceTable.IdOf("Id", childIdName)) ?? throw new ArgumentException("No " + childIdName + " in item " + position);
			target.PerformLongClick();
			Run();
		}

		/// <summary>Chooses a menu item by its id name or title: in the open menu, else in the top activity's options menu. With no item, opens the options menu (the overflow button), which shows under the screen until an item is chosen or back closes it.</summary>
		public static void Menu(string item)
		{
			if (menus.Count > 0)
			{
				var (menu, choose, _) = menus[menus.Count - 1];
				var chosen = menu.Choose(item) ?? throw new ArgumentException("No item " + item + " in the open menu");
				menus.RemoveAt(menus.Count - 1);
				if (chosen.IsEnabled)
					choose(chosen);
			}
			else
			{
				var activity = Top ?? throw new InvalidOperationException("No activity");
				var host = activity is ActivityGroup group && group.CurrentActivity != null ? group.CurrentActivity : activity;
				var menu = new Menu(host);
				if (!host.OnCreateOptionsMenu(menu) || !host.OnPrepareOptionsMenu(menu))
					throw new ArgumentException(host.GetType().Name + " shows no options menu");
				if (string.IsNullOrEmpty(item))
					menus.Add((menu, chosen => host.OnOptionsItemSelected(chosen), "options menu"));
				else
				{
					var chosen = menu.Choose(item) ?? throw new ArgumentException("No item " + item + " in the options menu of " + host.GetType().Name);
					if (chosen.IsEnabled)
						host.OnOptionsItemSelected(chosen);
				}
			}
			Run();
		}

		/// <summary>Taps the button (or list item) with this text in the topmost dialog.</summary>
		public static void DialogButton(string text)
		{
			var dialog = Top?.Dialogs.LastOrDefault(d => d.Window.DecorView != null) ?? throw new InvalidOperationException("No dialog on the screen");
			View found = null;
			void Walk(View v)
			{
				if (found != null || v.Visibility != ViewStates.Visible || OffPage(v))
					return;
				if (v is TextView t && !(v is EditText) && t.Text == text)
				{
					found = v;
					return;
				}
				if (v is ViewGroup g)
					for (int i = 0; i < g.ChildCount; i++)
						Walk(g.GetChildAt(i));
			}
			Walk(dialog.Window.DecorView);
			if (found == null)
				throw new ArgumentException("No button \"" + text + "\" in the dialog");
			// A tap on a label that takes no click reaches the row around it that does.
			for (var v = found; !(found is Button) && v != null; v = v.Parent as View)
				if (v.HasOnClickListeners)
				{
					found = v;
					break;
				}
			found.PerformClick();
			Run();
		}

		/// <summary>The open menus, then what happened since the last screen: toasts, notifications, outside launches.</summary>
		static void ScreenExtras(StringBuilder sb)
		{
			foreach (var (menu, _, title) in menus)
			{
				sb.Append(title).Append('\n');
				menu.Print(sb, 1);
			}
			for (; eventsShown < events.Count; eventsShown++)
				sb.Append(events[eventsShown]).Append('\n');
		}

		static void ResetExtras()
		{
			menus.Clear();
			events.Clear();
			eventsShown = 0;
			Toasts.Clear();
			Notifications.Clear();
			OutsideLaunches.Clear();
		}
	}
}

namespace Android.App
{
	public partial class Activity
	{
		/// <summary>The view that has focus on its screen.</summary>
		internal View Focused { get; set; }
		protected internal virtual void OnNewIntent(Intent intent) { }
	}
}
