/*
 * Reports the default display's size in pixels and estimates the height left under the status bar
 * and a fixed 50 dp title bar. All three methods share one cached size.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using System;

namespace BRIMEVEL.Admin.Helpers{
	class MyScreen {
		/// <summary>
		/// Filled by whichever method runs first and reused after that. Later calls return that
		/// first size even for another activity or after rotation.
		/// </summary>
		private static Point size;
		public static int ScreenWidth(Activity activity) {
			if (size == null) {
				Display display = activity.WindowManager.DefaultDisplay;
				size = new Point();
				display.GetSize(size);
			}

			return size.X;
		}

		public static int ScreenHeight(Activity activity) {
			if (size == null) {
				Display display = activity.WindowManager.DefaultDisplay;
				size = new Point();
				display.GetSize(size);
			}


			return size.Y;
		}

		public static int FragmentHeight(Activity activity) {
			int statusBarHeight = 0;
			int titleBarHeight = 0;
			if (size == null) {
				Display display = activity.WindowManager.DefaultDisplay;
				size = new Point();
				display.GetSize(size);
			}
			Rect rectangle = new Rect();
			Window window = activity.Window;
			window.DecorView.GetWindowVisibleDisplayFrame(rectangle);
			int statusBarHeight2 = rectangle.Top;
			int contentViewTop = window.FindViewById(Window.IdAndroidContent).Top;
			// The status bar height is the absolute gap between the content view's top and the
			// visible frame's top, e.g. |0 - 72| = 72 px.
			statusBarHeight = contentViewTop - statusBarHeight2;
			statusBarHeight = Math.Abs(statusBarHeight);
			int titleBarHeight2 = 50;
			// 50 dp in pixels: at density 3.0 this is 150, so a 1920 px screen gives 1920 - 72 -
			// 150 = 1698.
			titleBarHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, titleBarHeight2, activity.Resources.DisplayMetrics);

			return size.Y - statusBarHeight - titleBarHeight;
		}
	}
}
