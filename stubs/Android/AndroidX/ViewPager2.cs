// Stand-in for AndroidX.ViewPager2: the pager shows the adapter's current page (a holder created
// and bound for it, as a RecyclerView does for a row) once it lays out; a FragmentStateAdapter's
// page is the fragment it creates for that position, put into the page's container.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.ViewPager2.Widget
{
	using RecyclerView = global::AndroidX.RecyclerView.Widget.RecyclerView;

	public partial class ViewPager2 : ViewGroup
	{
		RecyclerView.Adapter adapter;
		/// <summary>
		/// This stub keeps a single holder, the current page's, so neighbouring pages are never
		/// kept; AndroidX's ViewPager2 lays its pages out in a RecyclerView, which can hold more
		/// than one.
		/// </summary>
		RecyclerView.ViewHolder holder;
		int current;
		bool layoutPending;
		internal event Action<int> PageChanged;

		public ViewPager2(Context context) : base(context) { }
		public ViewPager2(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public RecyclerView.Adapter Adapter
		{
			get => adapter;
			set
			{
				if (adapter != null)
					adapter.Changed -= RequestPageLayout;
				if (holder != null)
					RemoveView(holder.ItemView);
				holder = null;
				adapter = value;
				current = 0;
				if (adapter != null)
				{
					adapter.Changed += RequestPageLayout;
					RequestPageLayout();
				}
			}
		}

		public int CurrentItem
		{
			get => current;
			set => SetCurrentItem(value, true);
		}

		/// <summary>
		/// The smoothScroll argument is ignored in this stub, so the page changes at once;
		/// AndroidX's ViewPager2 animates the move to the new page when it is true.
		/// </summary>
		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (adapter == null || adapter.ItemCount <= 0)
				return;
			item = Math.Max(0, Math.Min(item, adapter.ItemCount - 1));
			if (item == current)
				return;
			current = item;
			LayoutPage();
			PageChanged?.Invoke(current);
		}

		void RequestPageLayout()
		{
			if (layoutPending)
				return;
			layoutPending = true;
			Post(() => { layoutPending = false; LayoutPage(); });
		}

		/// <summary>Binds the current position to the page's holder, made on first use.</summary>
		void LayoutPage()
		{
			if (adapter == null)
				return;
			int count = adapter.ItemCount;
			if (count == 0)
			{
				if (holder != null)
					RemoveView(holder.ItemView);
				holder = null;
				current = 0;
				return;
			}
			current = Math.Max(0, Math.Min(current, count - 1));
			int type = adapter.GetItemViewType(current);
			if (holder == null || holder.ItemViewType != type)
			{
				if (holder != null)
					RemoveView(holder.ItemView);
				holder = adapter.OnCreateViewHolder(this, type);
				holder.ItemViewType = type;
				AddView(holder.ItemView);
			}
			holder.Position = current;
			holder.Owner = adapter;
			adapter.OnBindViewHolder(holder, current, new List<Java.Lang.Object>());
		}
	}
}

namespace AndroidX.ViewPager2.Adapter
{
	using RecyclerView = global::AndroidX.RecyclerView.Widget.RecyclerView;

	public abstract partial class FragmentStateAdapter : RecyclerView.Adapter
	{
		readonly FragmentManager manager;
		readonly AndroidX.Lifecycle.Lifecycle lifecycle;
		readonly Dictionary<RecyclerView.ViewHolder, (long id, AndroidX.Fragment.App.Fragment fragment)> shown = new Dictionary<RecyclerView.ViewHolder, (long, AndroidX.Fragment.App.Fragment)>();

		protected FragmentStateAdapter(FragmentActivity fragmentActivity) : this(fragmentActivity.SupportFragmentManager, fragmentActivity.Lifecycle) { }
		protected FragmentStateAdapter(FragmentManager fragmentManager, AndroidX.Lifecycle.Lifecycle lifecycle)
		{
			manager = fragmentManager;
			this.lifecycle = lifecycle;
		}

		public abstract AndroidX.Fragment.App.Fragment CreateFragment(int position);
		public override long GetItemId(int position) => position;

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => new FragmentViewHolder(new FrameLayout(parent.Context));

		/// <summary>The page's container gets the fragment of its position; one it held before is removed.</summary>
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			long id = GetItemId(position);
			if (shown.TryGetValue(holder, out var old))
			{
				if (old.id == id)
					return;
				manager.Remove(old.fragment);
			}
			var fragment = CreateFragment(position);
			shown[holder] = (id, fragment);
			var container = (ViewGroup)holder.ItemView;
			manager.Add(fragment, container.Id, "f" + id, container);
		}
	}

	public partial class FragmentViewHolder : RecyclerView.ViewHolder
	{
		internal FragmentViewHolder(FrameLayout container) : base(container) { }
		public FrameLayout Container => (FrameLayout)ItemView;
	}
}
