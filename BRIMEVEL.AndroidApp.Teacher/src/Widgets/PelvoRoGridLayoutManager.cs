/*
 * A GridLayoutManager whose right-to-left layout is decided by the app's PreferencesManager.IsRtl
 * setting instead of the view's own layout direction. The three constructors only pass their
 * arguments to the base class.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using AndroidX.RecyclerView.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Widgets
{
    class PelvoRoGridLayoutManager : GridLayoutManager
    {
        public PelvoRoGridLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public PelvoRoGridLayoutManager(Context context, int spanCount) : base(context, spanCount)
        {
        }

        public PelvoRoGridLayoutManager(Context context, int spanCount, int orientation, bool reverseLayout) : base(context, spanCount, orientation, reverseLayout)
        {
        }

        /// <summary>
        /// The getter reads the preference each time the layout manager asks.
        /// </summary>
        protected override bool IsLayoutRTL => PreferencesManager.IsRtl;
    }
}
