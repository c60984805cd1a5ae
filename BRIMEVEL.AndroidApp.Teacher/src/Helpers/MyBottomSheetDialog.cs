/*
 * Builds a Material bottom sheet entirely in code. A vertical layout holds a centred title, a thin
 * black divider and one clickable row per MyBottomSheetActionButton, each showing its icon and
 * then its title. The result of a row's Action decides whether the sheet closes. Each Show call
 * creates a new sheet; only the stored Activity is shared between calls.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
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
            var sheet = new BottomSheetDialog(Context);

            var layRoot = new LinearLayout(Context);
            layRoot.SetBackgroundResource(Resource.Drawable.BG_button_bottom_sheet);
            layRoot.Orientation = Orientation.Vertical;
            layRoot.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);

            var lblTitle = new WelnenexTextView(Context);
            lblTitle.Text = title;
            lblTitle.SetPadding(10, 10, 10, 10);
            lblTitle.TextSize = 20;
            lblTitle.TextAlignment = TextAlignment.Center;
            lblTitle.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            var divider = new View (Context);
            divider.SetPadding(10,60,10,60);
            // Layout sizes are in pixels here, so the divider is a 2 px line across the full
            // width.
            divider.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 2);
            divider.SetBackgroundColor(Color.Black);


            layRoot.AddView(lblTitle);
            layRoot.AddView(divider);

            foreach (var button in buttons)
            {
                // A LinearLayout is horizontal by default, so the icon added first sits before the
                // title.
                var elmButton = new LinearLayout(Context);
                elmButton.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                elmButton.Clickable = true;
                elmButton.SetPadding(10, 10, 10, 10);
                elmButton.SetBackgroundResource(Resource.Drawable.flat_button_with_ripple);
                
                var lblButtonTitle = new WelnenexTextView(Context);
                lblButtonTitle.SetPadding(10, 10, 10, 10);
                lblButtonTitle.Text = button.Title;
                lblButtonTitle.TextSize = 16;

                // foreach gives each pass its own button variable, so every handler uses its own
                // row's Action. A null Action makes the row do nothing; true dismisses the sheet
                // and false keeps it open.
                elmButton.Click += delegate {
                    if (button.Action == null)
                        return;
                    if (button.Action())
                        sheet.Dismiss();
                };
                
                var imgIcon = new ImageView(Context);
                imgIcon.SetImageResource(button.IconResourceID);
                // The icon is a square whose side is 32 converted through ToDip, unlike the pixel
                // padding used elsewhere.
                imgIcon.LayoutParameters = new ViewGroup.LayoutParams(32.ToDip(Context), 32.ToDip(Context));

                elmButton.AddView(imgIcon);
                elmButton.AddView(lblButtonTitle);
                layRoot.AddView(elmButton);
            }

            sheet.SetContentView(layRoot);
            sheet.Show();
        }
    }
}
