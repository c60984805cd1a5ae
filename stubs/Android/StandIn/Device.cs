// The device stand-in: the activity stack, the main looper, the screen as text and the user's
// commands (click, type, item, back). stubs/Host is its console; examples and tests call it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
	/// <summary>A list view whose items the screen shows row by row.</summary>
	public interface IScreenList
	{
		/// <summary>The rows on the screen, each with its items' positions and views.</summary>
		IEnumerable<IList<(int position, View view)>> VisibleRows();
		/// <summary>Brings the item at a position onto the screen and returns its view.</summary>
		View ShowItem(int position);
	}

	public static partial class Device
	{
		static readonly List<Activity> stack = new List<Activity>();

		public static string PackageName { get; set; } = "standin.app";
		static string dataDir;
		/// <summary>The app's data folder on this device (its files, preferences, pictures).</summary>
		public static string DataDir
		{
			get => dataDir ??= System.IO.Path.Combine(System.IO.Path.GetTempPath(), "standin-" + PackageName + "-" + System.Environment.ProcessId);
			set => dataDir = value;
		}
		public static IReadOnlyList<Activity> Activities => stack;
		public static Activity Top => stack.LastOrDefault(a => !a.IsFinishing) ?? stack.LastOrDefault();

		/// <summary>Starts an activity as the launcher does, then runs the looper until idle.</summary>
		public static Activity Start(Type activityType, Intent intent = null)
		{
			StartActivity(null, intent ?? new Intent(null, activityType), null);
			Run();
			return Top;
		}

		public static int Run() => Looper.MainLooper.RunUntilIdle();

		/// <summary>A device as after a restart: no activity, nothing posted.</summary>
		public static void Reset()
		{
			stack.Clear();
			Looper.MainLooper.Clear();
			ResetExtras();
		}

		internal static void StartActivity(Context from, Intent intent, int? requestCode)
		{
			var caller = from as Activity;
			var type = intent.Component ?? ResolveImplicit(intent);
			if (type == null)
			{
				StartOutside(caller, intent, requestCode);
				return;
			}
			Looper.MainLooper.Post(() =>
			{
				if (ClearFor(type, intent))
					return;
				var previous = Top;
				previous?.OnPause();
				var activity = (Activity)Activator.CreateInstance(type);
				activity.Intent = intent;
				activity.Caller = caller;
				activity.RequestCodeFromCaller = requestCode ?? -1;
				stack.Add(activity);
				if (Android.App.Application.Context != null)
					activity.AttachTo(Android.App.Application.Context);
				activity.OnCreate(null);
				activity.OnStart();
				activity.OnResume();
				previous?.OnStop();
				// An activity declared NoHistory is finished once another covers it.
				if (previous != null && !previous.IsFinishing && stack.Contains(previous) && previous.GetType().GetCustomAttribute<ActivityAttribute>(false)?.NoHistory == true)
				{
					previous.IsFinishing = true;
					stack.Remove(previous);
					previous.OnDestroy();
					previous.IsDestroyed = true;
				}
			});
		}

		internal static void Finish(Activity activity)
		{
			if (activity.IsFinishing)
				return;
			activity.IsFinishing = true;
			Looper.MainLooper.Post(() =>
			{
				bool wasTop = stack.LastOrDefault() == activity;
				activity.OnPause();
				stack.Remove(activity);
				foreach (var dialog in activity.dialogs.ToList())
					dialog.Dismiss();
				if (activity.Caller != null && activity.RequestCodeFromCaller >= 0 && stack.Contains(activity.Caller.Host))
					activity.Caller.OnActivityResult(activity.RequestCodeFromCaller, activity.ResultCode, activity.ResultData);
				// As on Android, an activity that finished itself meanwhile (in OnActivityResult) is not resumed.
				if (wasTop && stack.Count > 0 && !stack.Last().IsFinishing)
				{
					var top = stack.Last();
					top.OnRestart();
					top.OnStart();
					top.OnResume();
				}
				activity.OnStop();
				activity.OnDestroy();
				activity.IsDestroyed = true;
			});
		}

		/// <summary>The back key: an open menu closes, else the top dialog is cancelled if it lets itself be, otherwise the top activity goes back. Pressed times times in quick succession (before posted work runs).</summary>
		public static void Back(int times = 1)
		{
			for (int i = 0; i < times; i++)
			{
				var top = Top;
				var dialog = top?.Dialogs.LastOrDefault();
				if (menus.Count > 0)
					menus.RemoveAt(menus.Count - 1);
				else if (dialog != null)
				{
					if (dialog.Cancelable)
						dialog.Cancel();
				}
				else
					top?.OnBackPressed();
			}
			Run();
		}

		/// <summary>The roots on the screen, topmost first: the open dialogs, then the activity's content.</summary>
		static IEnumerable<View> Roots()
		{
			var top = Top;
			if (top == null)
				yield break;
			foreach (var dialog in top.Dialogs.Reverse())
				if (dialog.Window.DecorView != null)
					yield return dialog.Window.DecorView;
			if (top.ContentView != null)
				yield return top.ContentView;
		}

		/// <summary>The visible view with this id name, searched in the topmost dialog first; "outer/inner" names the inner one inside the view outer (views that share an id), "outer/n" its child n (views made in code, without an id).</summary>
		public static View Find(string idName)
		{
			int slash = idName.LastIndexOf('/');
			if (slash > 0 && int.TryParse(idName.Substring(slash + 1), out int child))
				return (Find(idName.Substring(0, slash)) as ViewGroup)?.GetChildAt(child) ?? throw new ArgumentException("No view " + idName + " on the screen");
			if (slash > 0)
				return FindVisible(Find(idName.Substring(0, slash)), ResourceTable.IdOf("Id", idName.Substring(slash + 1))) ?? throw new ArgumentException("No view " + idName + " on the screen");
			int id = ResourceTable.IdOf("Id", idName);
			if (id == 0)
				throw new ArgumentException("No id named " + idName);
			foreach (var root in Roots())
			{
				var found = FindVisible(root, id);
				if (found != null)
					return found;
			}
			throw new ArgumentException("No view " + idName + " on the screen");
		}

		static View FindVisible(View view, int id)
		{
			if (view.Visibility != ViewStates.Visible || OffPage(view))
				return null;
			if (view.Id == id)
				return view;
			if (view is IScreenList list)
			{
				foreach (var row in list.VisibleRows())
					foreach (var item in row)
					{
						var found = FindVisible(item.view, id);
						if (found != null)
							return found;
					}
				return null;
			}
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
				{
					var found = FindVisible(group.GetChildAt(i), id);
					if (found != null)
						return found;
				}
			return null;
		}

		public static void Click(string idName)
		{
			Find(idName).PerformClick();
			Run();
		}

		public static void Type(string idName, string text)
		{
			var view = Find(idName) as TextView ?? throw new ArgumentException(idName + " takes no text");
			// Typing clears the error the field showed, as it does on Android.
			view.Error = null;
			view.Text = text;
			Run();
		}

		/// <summary>Taps item n of a list, or the view childId inside it.</summary>
		public static void Item(string listIdName, int position, string childIdName = null)
		{
			var list = Find(listIdName) as IScreenList ?? throw new ArgumentException(listIdName + " is no list");
			var itemView = list.ShowItem(position) ?? throw new ArgumentException("No item " + position + " in " + listIdName);
			var target = childIdName == null ? itemView : FindVisible(itemView, ResourceTable.IdOf("Id", childIdName)) ?? throw new ArgumentException("No " + childIdName + " in item " + position);
			target.PerformClick();
			Run();
		}

		/// <summary>Swipes a pager (ViewPager, ViewPager2) to page n, which it selects as a swipe does.</summary>
		public static void Swipe(string pagerIdName, int page)
		{
			switch (Find(pagerIdName))
			{
				case AndroidX.ViewPager.Widget.ViewPager pager: pager.CurrentItem = page; break;
				case AndroidX.ViewPager2.Widget.ViewPager2 pager2: pager2.CurrentItem = page; break;
				default: throw new ArgumentException(pagerIdName + " is no pager");
			}
			Run();
		}

		/// <summary>The screen as text: the activity, each visible view, list items under their list, then open dialogs.</summary>
		public static string Screen()
		{
			var sb = new StringBuilder();
			var top = Top;
			if (top == null)
			{
				sb.Append("(no activity)\n");
				ScreenExtras(sb);
				return sb.ToString();
			}
			sb.Append(top.GetType().FullName).Append('\n');
			if (top.ContentView != null)
				Print(top.ContentView, 1, sb);
			foreach (var dialog in top.Dialogs)
			{
				sb.Append("dialog ").Append(dialog.Title ?? dialog.Owner?.GetType().Name ?? dialog.GetType().Name).Append('\n');
				if (dialog.Window.DecorView != null)
					Print(dialog.Window.DecorView, 1, sb);
			}
			ScreenExtras(sb);
			return sb.ToString();
		}

		static string Describe(View view)
		{
			if (view.Id == Android.Resource.Id.Content)
				return null;
			var id = view.Id != 0 ? ResourceTable.NameOf(view.Id) : null;
			var state = view.ScreenState;
			if (id == null && (state == null || state == "\"\""))
				return null;
			var text = (id == null ? "" : id + " ") + view.GetType().Name + (state == null ? "" : " " + state);
			return view.Enabled ? text : text + " (disabled)";
		}

		static void Print(View view, int depth, StringBuilder sb)
		{
			if (!Seen(view))
				return;
			var line = Describe(view);
			if (line != null || view is IScreenList)
				sb.Append(' ', depth * 2).Append(line ?? view.GetType().Name).Append('\n');
			if (view is IScreenList list)
			{
				foreach (var row in list.VisibleRows())
					sb.Append(' ', depth * 2 + 2).Append(string.Join(" | ", row.Select(item => "[" + item.position + "] " + Flatten(item.view)))).Append('\n');
				return;
			}
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					Print(group.GetChildAt(i), depth, sb);
		}

		/// <summary>Whether the user sees the view: it is visible and not wholly transparent (a view faded out, or not yet faded in).</summary>
		static bool Seen(View view) => view.Visibility == ViewStates.Visible && view.Alpha > 0 && !OffPage(view);

		/// <summary>Whether the view is a pager's page kept off the screen.</summary>
		internal static bool OffPage(View view) => view.Parent is AndroidX.ViewPager.Widget.ViewPager pager && pager.IsOffscreen(view);

		/// <summary>An item's visible views on one line.</summary>
		static string Flatten(View view)
		{
			var parts = new List<string>();
			void Walk(View v)
			{
				if (!Seen(v))
					return;
				var line = Describe(v);
				if (line != null)
					parts.Add(line);
				if (v is IScreenList)
					return;
				if (v is ViewGroup g)
					for (int i = 0; i < g.ChildCount; i++)
						Walk(g.GetChildAt(i));
			}
			Walk(view);
			return string.Join(", ", parts);
		}
	}
}

namespace Android.Content
{
	public partial class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException(string message) : base(message) { }
	}
}
