/*
 * Launch screen that either forwards a tapped notification to its target screen or plays a short
 * intro. When the starting intent carries a notify_item_json extra, the JSON becomes a NotifyItems
 * and ShowNotifActivity tries to build an intent for it. If that intent is started, the splash
 * layout is never set. Otherwise the logo fades in, the version line is written and
 * FirstSliderActivity opens when the fade ends. NoHistory keeps this screen out of the back stack
 * on both paths.
 */
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using System.Linq;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/MyTheme.Splash", Exported = true)]
    public class SplashScreen : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Intent.Extras != null)
            {
                string notifyItemJson = Intent.Extras.GetString("notify_item_json");
                if (!string.IsNullOrEmpty(notifyItemJson))
                {
                    var notify = JsonConvert.DeserializeObject<NotifyItems>(notifyItemJson);

                    if (ShowNotifActivity(notify))
                    {
                        return;
                    }
                }
            }

            SetContentView(Resource.Layout.activity_splash);

            View imgLogo = FindViewById(Resource.Id.imgLogo);
            imgLogo.Alpha = 0;

            Typeface font = FontSystem.Get_iran_sans(this);

            TextView txtVersion = FindViewById<TextView>(Resource.Id.txtVersion);
            TextView txtCompanyDetail = FindViewById<TextView>(Resource.Id.txtCompanyDetail);

            txtCompanyDetail.Typeface = font;
            txtVersion.Typeface = font;

            txtVersion.Text = GetString(Resource.String.all_about_bralavan);
            // Devices whose language code starts with "fa" (for example fa-IR) get the version in
            // Persian digits; all others get it as returned.
            txtVersion.Text += MyContextWrapper.GetDeviceLanguage().StartsWith("fa")
                ? " " + Utils.GetCurrentVersion(this).ToPersianNumber() + " "
                : " " + Utils.GetCurrentVersion(this) + " ";

            // The logo starts at alpha 0 and fades to 1 over 1001 ms, and the next screen is
            // started only when that animation ends.
            imgLogo.Animate().Alpha(1).SetDuration(1001).WithEndAction(new Java.Lang.Runnable(() =>
            {
                StartActivity(typeof(FirstSliderActivity));
            })).Start();
        }

        /// <summary>
        /// Returns true only when an intent was built and started; false makes OnCreate fall back
        /// to the normal splash. Type 0 is a system message and type 1 a chat; any other type
        /// builds nothing.
        /// </summary>
        private bool ShowNotifActivity(NotifyItems notify)
        {
            Intent intent = null;

            if (notify.NotifyType == 0)// Sys Msg
            {
                intent = notify.GetSysMsgScreen(this);
            }
            else if (notify.NotifyType == 1)// Chat
            {
                string username = null;
                using (DB db = new DB())
                {
                    // The chat screen needs the Me value of the first academy row marked IsLogin;
                    // with no such row nothing is opened.
                    username = db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => x.Me).FirstOrDefault();
                }

                if (string.IsNullOrEmpty(username))
                {
                    return false;
                }

                intent = notify.GetChatRoomActivity(this, username);
            }

            if (intent == null)
            {
                return false;
            }

            StartActivity(intent);

            return true;
        }
    }
}
