using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using Refractored.Controls;
using System.Collections.Generic;

using Welvozo.MatisseLib;
using Android.Graphics;
using Android.Net;
using AndroidX.RecyclerView.Widget;
using Android.Content.Res;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    class RegisterOnlineActivity : BaseActivity
    {
        /// <summary>
        /// Static state shared by every instance of this screen; PayType starts at -1 before any
        /// payment type is chosen.
        /// </summary>
        public static long RegisterId;
        public static int PayType = -1;
        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }


        List<MyFragment> Fragments = new List<MyFragment>();

    }
}
