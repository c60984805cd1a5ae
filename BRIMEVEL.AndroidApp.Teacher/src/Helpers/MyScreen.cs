/*
 * Gives screen and usable content sizes in pixels for an activity. All three methods share one
 * static Point that the first caller fills from the default display. Later calls reuse it for the
 * rest of the process, whatever activity is passed in. FragmentHeight also reads the current
 * window frame on every call.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using System;
using Android.Util;
using ComplexUnitType = Android.Util.ComplexUnitType;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class MyScreen
    {
        private static Point size;

        public static int ScreenWidth(Activity activity)
        {
            if (size == null)
            {
                var display = activity.WindowManager.DefaultDisplay;
                size = new Point();
                display.GetSize(size);
            }

            return size.X;
        }

        public static int ScreenHeight(Activity activity)
        {
            if (size == null)
            {
                var display = activity.WindowManager.DefaultDisplay;
                size = new Point();
                display.GetSize(size);
            }

            return size.Y;
        }

        public static int FragmentHeight(Activity activity)
        {
            int StatusBarHeight = 0;
            int addPadding = 0;

            if (size == null) { 
            var display = activity.WindowManager.DefaultDisplay;
            size = new Android.Graphics.Point();
                display.GetSize(size);
            }

            Rect rect = new Rect();
            Window window = activity.Window;
            window.DecorView.GetWindowVisibleDisplayFrame(rect);

            int statusBarHeight = rect.Top;
            int contentViewTop = window.FindViewById(Android.Resource.Id.Content).Top;
            // The gap between the content view's top and the visible frame's top is subtracted;
            // Abs keeps it non-negative if their order is reversed.
            StatusBarHeight = contentViewTop - statusBarHeight;
            StatusBarHeight = Math.Abs(StatusBarHeight);

            var px = 50;
            // A fixed 50 dp margin converted to pixels. Example: height 2000 px, gap 147 px and
            // density 3 give 150 px, so the result is 2000 - 147 - 150 = 1703.
            addPadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, px, activity.Resources.DisplayMetrics);

            return (size.Y - StatusBarHeight - addPadding);
        }
    }
}
