// Stand-in for AndroidX.ViewPager: the pager puts the adapter's current page into itself (the
// adapter adds the page's view, as on Android) once it lays out, with the pages within
// OffscreenPageLimit either side of it, which it keeps (views and all) while the user moves between
// pages; only the current page is on the screen. A page that falls outside the limit is taken down;
// moving to another page raises PageSelected. FragmentPagerAdapter pages are fragments: a page taken
// down is detached and stays with the fragment manager under its tag, and a page of that tag (from
// this adapter or a later one on the same pager) attaches it again, its view built anew.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
	public partial class ViewPager : ViewGroup
	{
		PagerAdapter adapter;
		int current;
		int offscreenPageLimit = 1;
		/// <summary>The pages made and kept: the current one and its neighbours within the limit.</summary>
		readonly List<(int position, Java.Lang.Object page)> pages = new List<(int, Java.Lang.Object)>();
		bool populatePending;

		public ViewPager(Context context) : base(context) { }
		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		public PagerAdapter Adapter
		{
			get => adapter;
			set
			{
				if (adapter != null)
				{
					adapter.Pagers.Remove(this);
					foreach (var kept in pages.ToList())
						TakeDownPage(kept);
				}
				adapter = value;
				current = 0;
				if (adapter != null)
				{
					adapter.Pagers.Add(this);
					RequestPopulate();
				}
			}
		}

		public int CurrentItem
		{
			get => current;
			set => SetCurrentItem(value, true);
		}

		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (adapter == null || adapter.Count <= 0)
				return;
			item = Math.Max(0, Math.Min(item, adapter.Count - 1));
			if (item == current && pages.Any(p => p.position == current))
				return;
			current = item;
			Populate();
			PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
		}

		/// <summary>How many pages either side of the current one are kept (at least 1, as on Android).</summary>
		public int OffscreenPageLimit
		{
			get => offscreenPageLimit;
			set
			{
				value = Math.Max(1, value);
				if (value == offscreenPageLimit)
					return;
				offscreenPageLimit = value;
				if (adapter != null)
					RequestPopulate();
			}
		}

		/// <summary>Whether the child is the view of a page kept off the screen.</summary>
		internal bool IsOffscreen(View child) => pages.Any(p => p.position != current && adapter.IsViewFromObject(child, p.page));

		void RequestPopulate()
		{
			if (populatePending)
				return;
			populatePending = true;
			Post(() => { populatePending = false; Populate(); });
		}

		void TakeDownPage((int position, Java.Lang.Object page) kept)
		{
			pages.Remove(kept);
			adapter.DestroyItem(this, kept.position, kept.page);
		}

		/// <summary>The current page and those within the limit, made by the adapter when they are not there yet (the current one first, then those before it, then those after, as Android does); the pages beyond the limit are taken down.</summary>
		void Populate()
		{
			if (adapter == null)
				return;
			int count = adapter.Count;
			current = count == 0 ? 0 : Math.Max(0, Math.Min(current, count - 1));
			foreach (var kept in pages.Where(p => Math.Abs(p.position - current) > offscreenPageLimit || p.position >= count).ToList())
				TakeDownPage(kept);
			if (count == 0)
				return;
			var wanted = new List<int> { current };
			for (int i = current - 1; i >= Math.Max(0, current - offscreenPageLimit); i--)
				wanted.Add(i);
			for (int i = current + 1; i <= Math.Min(count - 1, current + offscreenPageLimit); i++)
				wanted.Add(i);
			foreach (int position in wanted)
				if (!pages.Any(p => p.position == position))
					pages.Add((position, adapter.InstantiateItem(this, position)));
		}

		/// <summary>The adapter's data changed: a page it no longer knows (POSITION_NONE) is made again; a page that moved keeps its view at its new position.</summary>
		internal void DataSetChanged()
		{
			foreach (var kept in pages.ToList())
			{
				int position = adapter.GetItemPosition(kept.page);
				if (position == PagerAdapter.PositionNone || kept.position >= adapter.Count)
					TakeDownPage(kept);
				else if (position >= 0 && position != kept.position)
				{
					pages[pages.IndexOf(kept)] = (position, kept.page);
					if (kept.position == current)
						current = position;
				}
			}
			Populate();
		}

		public partial class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int position) { Position = position; }
			public int Position { get; }
		}
	}

	public abstract partial class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;
		public const int PositionNone = -2;
		public const int POSITION_UNCHANGED = PositionUnchanged;
		public const int POSITION_NONE = PositionNone;

		internal readonly List<ViewPager> Pagers = new List<ViewPager>();

		public abstract int Count { get; }
		public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => InstantiateItem((View)container, position);
		public virtual Java.Lang.Object InstantiateItem(View container, int position) => throw new NotSupportedException("Required method instantiateItem was not overridden");
		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem((View)container, position, @object);
		public virtual void DestroyItem(View container, int position, Java.Lang.Object @object) => throw new NotSupportedException("Required method destroyItem was not overridden");
		public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
		public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
		public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();

		public void NotifyDataSetChanged()
		{
			foreach (var pager in Pagers.ToArray())
				pager.DataSetChanged();
		}
	}
}

namespace AndroidX.Fragment.App
{
	public abstract partial class FragmentPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
	{
		readonly FragmentManager manager;

		protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }

		public abstract Fragment GetItem(int position);
		public virtual long GetItemId(int position) => position;

		/// <summary>The fragment the manager holds under the page's tag, attached again; else the adapter's, added.</summary>
		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var tag = "android:switcher:" + container.Id + ":" + GetItemId(position);
			var fragment = manager.FindFragmentByTag(tag);
			if (fragment != null)
				manager.Attach(fragment);
			else
			{
				fragment = GetItem(position);
				manager.Add(fragment, container.Id, tag, container);
			}
			return fragment;
		}

		public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => manager.Detach((Fragment)@object);

		public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
	}
}
