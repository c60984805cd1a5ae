/*
 * Displays the level-test layout and nothing else. No widgets are looked up and no data is loaded,
 * so any behaviour comes from the layout itself. OnCreate only defers to the base class.
 */
using BRIMEVEL.AndroidApp.Student.Widgets;
using Android.OS;
using static Android.Views.View;
using Android.Views;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using Android.Graphics;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Helpers;
using Android.Widget;
using Java.IO;
using BRIMEVEL.AndroidApp.Student.Models.OnlineRegister;
using AndroidX.RecyclerView.Widget;
using Android.Provider;

namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    public class Frag_OnlineLevelTest : BRIMEVELFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false returns the inflated view without adding it to the container. The
            // container is used only for layout parameters.
            return inflater.Inflate(Resource.Layout.leveltest, container, false);
        }
    }
}
