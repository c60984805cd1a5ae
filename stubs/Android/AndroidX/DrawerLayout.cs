// Stand-in for AndroidX.DrawerLayout: the children with a start or end layout_gravity are its
// drawers. A closed drawer is off the screen (not among the children) but its views are still
// found by id, as the app finds them; OpenDrawer puts it on the screen, CloseDrawer takes it off.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
	public partial class DrawerLayout : ViewGroup
	{
		readonly List<(View view, int gravity)> drawers = new List<(View, int)>();

		public DrawerLayout(Context context) : base(context) { }
		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		static int GravityOf(View child)
		{
			var value = child.Attributes?.Android("layout_gravity") ?? "";
			if (value.Contains("start") || value.Contains("left"))
				return AndroidX.Core.View.GravityCompat.Start;
			if (value.Contains("end") || value.Contains("right"))
				return AndroidX.Core.View.GravityCompat.End;
			return 0;
		}

		public override void AddView(View child, int index)
		{
			int gravity = GravityOf(child);
			if (gravity == 0)
				base.AddView(child, index);
			else
				drawers.Add((child, gravity));
		}

		View Drawer(int gravity) => drawers.FirstOrDefault(d => d.gravity == gravity || (gravity & d.gravity) == d.gravity).view;

		public bool IsDrawerOpen(int drawerGravity)
		{
			var drawer = Drawer(drawerGravity);
			return drawer != null && drawer.Parent == this;
		}

		public void OpenDrawer(int gravity)
		{
			var drawer = Drawer(gravity);
			if (drawer != null && drawer.Parent != this)
				base.AddView(drawer, -1);
		}

		public void CloseDrawer(int gravity)
		{
			var drawer = Drawer(gravity);
			if (drawer != null && drawer.Parent == this)
				base.RemoveView(drawer);
		}

		internal override View Find(int id)
		{
			var found = base.Find(id);
			if (found != null)
				return found;
			foreach (var drawer in drawers)
				if (drawer.view.Parent != this && (found = drawer.view.Find(id)) != null)
					return found;
			return null;
		}
	}
}
