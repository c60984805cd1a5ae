// Stand-in for Google.Android.Material.Tabs: a tab strip whose tabs are on the screen as its items
// (the device taps tab n with "item <tabLayout> n"). Tapping a tab selects it; set up with a
// ViewPager, or through TabLayoutMediator with a ViewPager2, the tabs follow the pager's pages and
// selecting a tab shows its page.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Google.Android.Material.Tabs
{
	public partial class TabLayout : global::Android.Widget.FrameLayout, global::Android.StandIn.IScreenList
	{
		readonly List<Tab> tabs = new List<Tab>();
		Tab selected;
		AndroidX.ViewPager.Widget.ViewPager pager;
		internal event Action<Tab> Selected;

		public TabLayout(Context context) : base(context) { }
		public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;
		public Tab NewTab() => new Tab(this);

		public void AddTab(Tab tab)
		{
			tabs.Add(tab);
			AddView(tab.View);
			if (selected == null)
				Select(tab);
		}

		public void RemoveAllTabs()
		{
			tabs.Clear();
			RemoveAllViews();
			selected = null;
		}

		internal void Select(Tab tab)
		{
			// Selecting the tab that is already selected does nothing in this stub, while
			// Material's TabLayout reports it to its listeners as a reselection.
			if (selected == tab)
				return;
			selected = tab;
			if (tab != null && pager != null)
				pager.CurrentItem = tab.Position;
			if (tab != null)
				Selected?.Invoke(tab);
		}

		/// <summary>One tab for each page, titled by the adapter; the tabs and the pager select each other.</summary>
		public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
		{
			if (pager != null)
				pager.PageSelected -= PagerPageSelected;
			pager = null;
			RemoveAllTabs();
			if (viewPager?.Adapter == null)
				return;
			// The tabs are built only here, so they do not change when the adapter's pages do.
			// Material's SetupWithViewPager, by default, watches the adapter and rebuilds its tabs
			// whenever the pages change.
			for (int i = 0; i < viewPager.Adapter.Count; i++)
				AddTab(NewTab().SetText(viewPager.Adapter.GetPageTitle(i)));
			Select(GetTabAt(viewPager.CurrentItem));
			pager = viewPager;
			pager.PageSelected += PagerPageSelected;
		}

		void PagerPageSelected(object sender, AndroidX.ViewPager.Widget.ViewPager.PageSelectedEventArgs e) => Select(GetTabAt(e.Position));

		IEnumerable<IList<(int position, View view)>> global::Android.StandIn.IScreenList.VisibleRows()
		{
			if (tabs.Count > 0)
				yield return tabs.Select(t => (t.Position, (View)t.View)).ToList();
		}

		View global::Android.StandIn.IScreenList.ShowItem(int position) => GetTabAt(position)?.View;

		public partial class Tab : Java.Lang.Object
		{
			readonly TabLayout parent;
			internal Tab(TabLayout parent)
			{
				this.parent = parent;
				View = new TabView(parent.Context, this);
			}

			public TabView View { get; }
			public string Text { get; private set; }
			public int Position => parent.tabs.IndexOf(this);
			public bool IsSelected => parent.selected == this;
			public Tab SetText(string text) { Text = text; View.Text = text; return this; }
			public void Select() => parent.Select(this);
		}

		public partial class TabView : global::Android.Widget.TextView
		{
			readonly Tab tab;
			internal TabView(Context context, Tab tab) : base(context) { this.tab = tab; }
			internal override void OnClick() => tab.Select();
			public override string ScreenState => base.ScreenState + (tab.IsSelected ? " (selected)" : "");
		}
	}

	public partial class TabLayoutMediator : Java.Lang.Object
	{
		readonly TabLayout tabLayout;
		readonly AndroidX.ViewPager2.Widget.ViewPager2 viewPager;
		readonly ITabConfigurationStrategy strategy;
		bool attached;

		public TabLayoutMediator(TabLayout tabLayout, AndroidX.ViewPager2.Widget.ViewPager2 viewPager, ITabConfigurationStrategy tabConfigurationStrategy)
		{
			this.tabLayout = tabLayout;
			this.viewPager = viewPager;
			strategy = tabConfigurationStrategy;
		}

		public interface ITabConfigurationStrategy : global::Android.Runtime.IJavaObject
		{
			void OnConfigureTab(TabLayout.Tab tab, int position);
		}

		/// <summary>The tabs are made from the pager's adapter, made again when it changes, and select its pages.</summary>
		public void Attach()
		{
			if (attached)
				throw new Java.Lang.IllegalStateException("TabLayoutMediator is already attached");
			var adapter = viewPager.Adapter ?? throw new Java.Lang.IllegalStateException("TabLayoutMediator attached before ViewPager2 has an adapter");
			attached = true;
			adapter.Changed += Populate;
			tabLayout.Selected += tab => viewPager.SetCurrentItem(tab.Position, true);
			viewPager.PageChanged += position => tabLayout.GetTabAt(position)?.Select();
			Populate();
		}

		void Populate()
		{
			tabLayout.RemoveAllTabs();
			var adapter = viewPager.Adapter;
			if (adapter == null)
				return;
			for (int i = 0; i < adapter.ItemCount; i++)
			{
				var tab = tabLayout.NewTab();
				strategy.OnConfigureTab(tab, i);
				tabLayout.AddTab(tab);
			}
			tabLayout.GetTabAt(viewPager.CurrentItem)?.Select();
		}
	}
}
