// Stand-in for AndroidX.Fragment: transactions run on the main looper and create the fragments'
// views into their containers; a DialogFragment added with no container shows its dialog on top of the activity.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace AndroidX.Activity
{
	public partial class ComponentActivity : Android.App.Activity { }
}

namespace AndroidX.Fragment.App
{
	public partial class FragmentActivity : AndroidX.Activity.ComponentActivity
	{
		FragmentManager manager;
		public FragmentManager SupportFragmentManager => manager ??= new FragmentManager(this);
	}

	public partial class Fragment : Java.Lang.Object
	{
		public FragmentActivity Activity { get; internal set; }
		public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);
		public Context Context => Activity;
		public View View { get; internal set; }
		public Bundle Arguments { get; set; }
		public string Tag { get; internal set; }
		public int Id { get; internal set; }
		public bool IsAdded { get; internal set; }
		public bool IsDetached { get; internal set; }
		internal ViewGroup Container { get; set; }
		public bool IsVisible => IsAdded && View != null && View.Visibility == ViewStates.Visible;
		internal FragmentManager Manager { get; set; }
		public FragmentManager FragmentManager => Manager;
		public FragmentManager ParentFragmentManager => Manager;
		FragmentManager child;
		/// <summary>
		/// The child manager is tied to the activity, so a child fragment's container id is looked
		/// up in the activity, not inside this fragment's view as the real child manager does.
		/// </summary>
		public FragmentManager ChildFragmentManager => child ??= new FragmentManager(Activity);
		public Android.Content.Res.Resources Resources => Activity.Resources;

		public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");
		public Context RequireContext() => RequireActivity();
		public string GetString(int resId) => RequireContext().GetString(resId);
		public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);
		public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityForResult(intent, requestCode);

		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }

		/// <summary>The user allows every permission asked for; the answer comes to this fragment on the looper.</summary>
		public void RequestPermissions(string[] permissions, int requestCode) =>
			Looper.MainLooper.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Android.Content.PM.Permission.Granted).ToArray()));
		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }
	}

	public partial class DialogFragment : Fragment, IDialogInterfaceOnDismissListener
	{
		public Dialog Dialog { get; private set; }
		bool cancelable = true;
		bool dismissed;

		/// <summary>Whether the back key closes the dialog; set on a shown dialog, it applies to it at once.</summary>
		public bool Cancelable
		{
			get => cancelable;
			set
			{
				cancelable = value;
				Dialog?.SetCancelable(value);
			}
		}

		public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

		public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();
		public int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();

		public virtual void Dismiss()
		{
			if (dismissed)
				return;
			dismissed = true;
			Dialog?.Dismiss();
			Manager?.BeginTransaction().Remove(this).Commit();
		}

		public void DismissAllowingStateLoss() => Dismiss();

		public virtual void OnDismiss(IDialogInterface dialog) { }
		public virtual void OnCancel(IDialogInterface dialog) { }

		internal void CreateDialog()
		{
			Dialog = OnCreateDialog(null);
			Dialog.Owner = this;
			Dialog.SetCancelable(Cancelable);
			Dialog.CancelEvent += (s, e) => OnCancel(Dialog);
			Dialog.DismissEvent += (s, e) =>
			{
				OnDismiss(Dialog);
				if (!dismissed)
					Dismiss();
			};
		}
	}

	public interface IDialogInterfaceOnDismissListener { void OnDismiss(IDialogInterface dialog); }

	public partial class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity activity;
		readonly List<Fragment> fragments = new List<Fragment>();
		internal FragmentManager(FragmentActivity activity) { this.activity = activity; }

		public IList<Fragment> Fragments => fragments.ToList();
		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
		public Fragment FindFragmentByTag(string tag) => fragments.LastOrDefault(f => f.Tag == tag);
		public Fragment FindFragmentById(int id) => fragments.LastOrDefault(f => f.Id == id);
		/// <summary>
		/// Runs everything queued on the main looper, not just transactions, and answers true even
		/// with nothing pending, unlike the real call, which reports whether any transaction ran.
		/// </summary>
		public bool ExecutePendingTransactions() { Looper.MainLooper.RunUntilIdle(); return true; }

		internal void Add(Fragment fragment, int containerId, string tag, ViewGroup containerView = null)
		{
			fragment.Activity = activity;
			fragment.Manager = this;
			fragment.Tag = tag;
			fragment.Id = containerId;
			fragment.IsAdded = true;
			fragments.Add(fragment);
			fragment.OnAttach(activity);
			fragment.OnCreate(null);
			var inflater = LayoutInflater.From(activity);
			if (fragment is DialogFragment dialogFragment && containerId == 0 && containerView == null)
			{
				dialogFragment.CreateDialog();
				var view = fragment.OnCreateView(inflater, null, null);
				fragment.View = view;
				if (view != null)
				{
					dialogFragment.Dialog.SetContentView(view);
					fragment.OnViewCreated(view, null);
				}
				fragment.OnActivityCreated(null);
				fragment.OnStart();
				dialogFragment.Dialog.Show();
			}
			else
			{
				fragment.Container = containerView ?? (containerId == 0 ? null : activity.FindViewById(containerId) as ViewGroup);
				CreateView(fragment);
				fragment.OnActivityCreated(null);
				fragment.OnStart();
			}
			fragment.OnResume();
		}

		void CreateView(Fragment fragment)
		{
			var container = fragment.Container;
			var view = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
			fragment.View = view;
			if (view != null)
			{
				if (container != null && view.Parent == null)
					container.AddView(view);
				fragment.OnViewCreated(view, null);
			}
		}

		/// <summary>Takes the fragment's view down; the fragment stays with the manager.</summary>
		internal void Detach(Fragment fragment)
		{
			if (fragment.IsDetached || !fragments.Contains(fragment))
				return;
			fragment.OnPause();
			fragment.OnStop();
			(fragment.View?.Parent as ViewGroup)?.RemoveView(fragment.View);
			fragment.OnDestroyView();
			fragment.View = null;
			fragment.IsDetached = true;
		}

		/// <summary>Builds the view of a detached fragment again into its container.</summary>
		internal void Attach(Fragment fragment)
		{
			if (!fragment.IsDetached)
				return;
			fragment.IsDetached = false;
			CreateView(fragment);
			fragment.OnStart();
			fragment.OnResume();
		}

		internal void Remove(Fragment fragment)
		{
			if (!fragments.Remove(fragment))
				return;
			fragment.OnPause();
			fragment.OnStop();
			if (fragment is DialogFragment dialogFragment && dialogFragment.Dialog != null)
				dialogFragment.Dialog.Dismiss();
			else
				(fragment.View?.Parent as ViewGroup)?.RemoveView(fragment.View);
			fragment.OnDestroyView();
			fragment.OnDestroy();
			fragment.OnDetach();
			fragment.IsAdded = false;
		}
	}

	public partial class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<Action> operations = new List<Action>();
		internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

		public FragmentTransaction Add(Fragment fragment, string tag) { operations.Add(() => manager.Add(fragment, 0, tag)); return this; }
		public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { operations.Add(() => manager.Add(fragment, containerViewId, tag)); return this; }
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			operations.Add(() =>
			{
				foreach (var old in manager.Fragments.Where(f => f.Id == containerViewId))
					manager.Remove(old);
				manager.Add(fragment, containerViewId, tag);
			});
			return this;
		}
		public FragmentTransaction Remove(Fragment fragment) { operations.Add(() => manager.Remove(fragment)); return this; }
		/// <summary>
		/// The name is ignored and nothing is recorded, so the back key does not undo this
		/// transaction as it would with a real back stack.
		/// </summary>
		public FragmentTransaction AddToBackStack(string name) => this;

		public int Commit()
		{
			var ops = operations.ToList();
			Looper.MainLooper.Post(() => { foreach (var op in ops) op(); });
			// Always 0, whereas the real Commit gives a negative number when AddToBackStack was
			// not called and a back stack entry id when it was.
			return 0;
		}

		public int CommitAllowingStateLoss() => Commit();
		public void CommitNow() { foreach (var op in operations.ToList()) op(); }
	}
}

namespace Java.Lang
{
	public partial class IllegalStateException : RuntimeException
	{
		public IllegalStateException(string message) : base(message) { }
	}
}
