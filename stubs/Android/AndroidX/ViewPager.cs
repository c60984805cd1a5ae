// Stand-in for AndroidX.ViewPager: the pager puts the adapter's current page into itself (the
// adapter adds the page's view, as on Android) once it lays out; moving to another page takes the
// old one down and raises PageSelected. FragmentPagerAdapter pages are fragments: a page taken down
// is detached and stays with the fragment manager under its tag, and a page of that tag (from this
// adapter or a later one on the same pager) attaches it again, its view built anew.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
	public partial class ViewPager : ViewGroup
	{
		PagerAdapter adapter;
		int current;
		Java.Lang.Object page;
		int pagePosition = -1;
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
					TakeDownPage();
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
			if (item == current && page != null)
				return;
			current = item;
			Populate();
			PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
		}

		/// <summary>How many pages either side of the current one the app asks to keep; only the current page is made here.</summary>
		public int OffscreenPageLimit { get; set; } = 1;

		void RequestPopulate()
		{
			if (populatePending)
				return;
			populatePending = true;
			Post(() => { populatePending = false; Populate(); });
		}

		void TakeDownPage()
		{
			if (page == null)
				return;
			adapter.DestroyItem(this, pagePosition, page);
			page = null;
			pagePosition = -1;
		}

		/// <summary>The current page on the screen: made by the adapter when it is not there yet.</summary>
		void Populate()
		{
			if (adapter == null)
				return;
			int count = adapter.Count;
			if (count == 0)
			{
				TakeDownPage();
				current = 0;
				return;
			}
			current = Math.Max(0, Math.Min(current, count - 1));
			if (page != null && pagePosition == current)
				return;
			TakeDownPage();
			page = adapter.InstantiateItem(this, current);
			pagePosition = current;
		}

		/// <summary>The adapter's data changed: a page it no longer knows (POSITION_NONE) is made again.</summary>
		internal void DataSetChanged()
		{
			if (page != null)
			{
				int position = adapter.GetItemPosition(page);
				if (position == PagerAdapter.PositionNone || pagePosition >= adapter.Count)
					TakeDownPage();
				else if (position >= 0 && position != pagePosition)
					current = pagePosition = position;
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
