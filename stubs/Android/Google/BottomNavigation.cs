// Stand-in for Google.Android.Material.BottomNavigation: the bar's items come from its app:menu
// (or are added to Menu); each shows as one of the bar's items, with its id, so the device taps it
// by id ("click <itemId>") or by place ("item <barId> n"). A tap on another item raises
// NavigationItemSelected and selects the item unless the handler says it was not handled; the
// screen shows the selected item and the numbers of the badges.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Google.Android.Material.BottomNavigation
{
	public partial class BottomNavigationView : global::Android.Widget.FrameLayout, global::Android.StandIn.IScreenList
	{
		readonly Menu menu;
		readonly Dictionary<int, ItemView> itemViews = new Dictionary<int, ItemView>();
		readonly Dictionary<int, Google.Android.Material.Badge.BadgeDrawable> badges = new Dictionary<int, Google.Android.Material.Badge.BadgeDrawable>();
		int selected;

		public BottomNavigationView(Context context) : this(context, null) { }
		public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			menu = new Menu(context);
			int menuRes = global::Android.StandIn.ResourceTable.IdOfReference(attrs?.GetAttributeValue("http://schemas.android.com/apk/res-auto", "menu"));
			if (menuRes != 0)
				InflateMenu(menuRes);
		}

		public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

		public IMenu Menu => menu;
		public int MaxItemCount => 5;

		public void InflateMenu(int resId)
		{
			new MenuInflater(Context).Inflate(resId, menu);
			if (selected == 0 && menu.Size() > 0)
				selected = menu.GetItem(0).ItemId;
		}

		/// <summary>The selected item's id; setting it taps that item.</summary>
		public int SelectedItemId
		{
			get => selected;
			set
			{
				var item = menu.FindItem(value);
				if (item != null)
					Tap(item);
			}
		}

		void Tap(IMenuItem item)
		{
			if (item.ItemId == selected || !item.IsEnabled)
				return;
			var args = new NavigationItemSelectedEventArgs(true, item);
			NavigationItemSelected?.Invoke(this, args);
			if (args.Handled)
				selected = item.ItemId;
		}

		public Google.Android.Material.Badge.BadgeDrawable GetOrCreateBadge(int menuItemId)
		{
			if (!badges.TryGetValue(menuItemId, out var badge))
				badges[menuItemId] = badge = new Google.Android.Material.Badge.BadgeDrawable();
			return badge;
		}

		public Google.Android.Material.Badge.BadgeDrawable GetBadge(int menuItemId) => badges.TryGetValue(menuItemId, out var badge) ? badge : null;
		public void RemoveBadge(int menuItemId) => badges.Remove(menuItemId);

		/// <summary>The views of the visible items, made for items that have none yet.</summary>
		List<ItemView> Items()
		{
			var views = new List<ItemView>();
			for (int i = 0; i < menu.Size(); i++)
			{
				var item = menu.GetItem(i);
				if (!item.IsVisible)
					continue;
				if (!itemViews.TryGetValue(item.ItemId, out var view) || view.Item != item)
					itemViews[item.ItemId] = view = new ItemView(this, item);
				views.Add(view);
			}
			return views;
		}

		internal override View Find(int id) => base.Find(id) ?? Items().FirstOrDefault(v => v.Id == id && id != 0);

		IEnumerable<IList<(int position, View view)>> global::Android.StandIn.IScreenList.VisibleRows()
		{
			var views = Items();
			if (views.Count > 0)
				yield return views.Select((v, i) => (i, (View)v)).ToList();
		}

		View global::Android.StandIn.IScreenList.ShowItem(int position)
		{
			var views = Items();
			return position >= 0 && position < views.Count ? views[position] : null;
		}

		/// <summary>One item of the bar: its title, whether it is selected, its badge.</summary>
		internal sealed class ItemView : global::Android.Widget.TextView
		{
			readonly BottomNavigationView bar;
			internal ItemView(BottomNavigationView bar, IMenuItem item) : base(bar.Context)
			{
				this.bar = bar;
				Item = item;
				Id = item.ItemId;
			}

			internal IMenuItem Item { get; }
			public override bool Enabled { get => Item.IsEnabled; set => Item.SetEnabled(value); }
			internal override void OnClick() => bar.Tap(Item);

			public override string ScreenState
			{
				get
				{
					var badge = bar.GetBadge(Item.ItemId);
					return "\"" + Item.TitleFormatted + "\"" + (bar.selected == Item.ItemId ? " (selected)" : "") +
						(badge != null && badge.IsVisible ? (badge.HasNumber ? " (" + badge.Number + ")" : " (•)") : "");
				}
			}
		}

		public partial class NavigationItemSelectedEventArgs : EventArgs
		{
			public NavigationItemSelectedEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
			public bool Handled { get; set; }
			public IMenuItem Item { get; }
		}
	}
}

namespace Google.Android.Material.Badge
{
	/// <summary>The badge of a navigation item: a number, or a dot when it has none.</summary>
	public partial class BadgeDrawable : global::Android.Graphics.Drawables.Drawable
	{
		int number = -1;
		public int Number { get => Math.Max(0, number); set => number = Math.Max(0, value); }
		public bool HasNumber => number >= 0;
		public void ClearNumber() => number = -1;
		public bool IsVisible { get; private set; } = true;
		public void SetVisible(bool visible) => IsVisible = visible;
	}
}
