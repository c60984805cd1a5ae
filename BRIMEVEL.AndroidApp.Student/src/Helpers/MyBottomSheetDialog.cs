/*
 * Builds a Material bottom sheet entirely in code. It has a title, a thin divider and a scrollable
 * vertical list with one row per action button, each row showing the button's icon and title.
 * Tapping a row runs the button's action, and the sheet closes only when that action returns true.
 * Each Show call creates a new dialog and view tree; the instance keeps only the activity, which
 * supplies the context for the dialog, the views and the drawables.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class MyBottomSheetDialog
    {
        Activity Context;

        public MyBottomSheetDialog(Activity context) 
        {
            Context = context;
        }

        public void Show(string title, List<MyBottomSheetActionButton> buttons)
        {
            // Despite its name, this is the dialog itself; the row click handlers capture it so
            // they can dismiss it.
            var builder = new BottomSheetDialog(Context);
            var bottomSheetLayout = new LinearLayout(Context)
            {
                Background = Context.GetDrawable(Resource.Drawable.header_background),
                Orientation = Orientation.Vertical,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            var titleView = new WelnenexTextView(Context)
            {
                Text = title
            };
            titleView.SetPadding(10, 10, 10, 10);
            titleView.TextSize = 18;
            titleView.TextAlignment = TextAlignment.Center;
            titleView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            // This full-width view, 2 pixels tall and filled dark gray, is the divider below the
            // title.
            View seq = new View(Context);
            seq.SetPadding(10, 60, 10, 60);
            seq.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 2);
            seq.SetBackgroundColor(Color.DarkGray);

            bottomSheetLayout.AddView(titleView);
            bottomSheetLayout.AddView(seq);

            // The rows sit inside a ScrollView so that a long list of actions can still be
            // scrolled through.
            var rootLayout = new ScrollView(Context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };

            var scrollViewLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };

            foreach (var button in buttons)
            {
                var layout = new LinearLayout(Context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                    Clickable = true
                };
                layout.SetPadding(10, 10, 10, 10);
                layout.Background = Context.GetDrawable(Resource.Drawable.BottomSheetAttachActionBg);

                var actionTitle = new WelnenexTextView(Context);
                actionTitle.SetPadding(10, 10, 10, 10);
                actionTitle.Text = button.Title;
                actionTitle.TextSize = 14;

                // The closure captures this iteration's button, so each row runs its own action. A
                // null action leaves the sheet open, and so does an action that returns false.
                layout.Click += (a, c) =>
                {
                    if (button.Action == null) return;

                    var act = button.Action();
                    if (act)
                        builder.Dismiss();
                    return;
                };
                var imgView = new ImageView(Context);
                imgView.SetImageResource(button.IconResourceID);
                imgView.LayoutParameters = new ViewGroup.LayoutParams(24.ToDip(Context), 24.ToDip(Context));
                // The icon is added before the title, so it sits at the start of the horizontal
                // row.
                layout.AddView(imgView);
                layout.AddView(actionTitle);

                scrollViewLayout.AddView(layout);
            }


            rootLayout.AddView(scrollViewLayout);
            bottomSheetLayout.AddView(rootLayout);
            // The content view is set only after every row is attached, and then the sheet is
            // shown.
            builder.SetContentView(bottomSheetLayout);
            builder.Show();
        }
    }
}
