/*
 * Launcher screen that either routes a notification tap straight to its target screen or shows an
 * animated splash and then decides where the user goes. Two deferred paths run at once. After the
 * 1001 ms fade-in, a background loop polls the shared showSliderPage flag every 110 ms. After 110
 * ms, ShowEnterByMobileNumberIfNeedAsync works out that flag, possibly fetching the academy list
 * and the portal's first configuration. When the flag is true the loop opens LoginActivity for
 * special apps and FirstSliderActivity otherwise; when it is false the decision method has already
 * started LoginByMobileNumberActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views.Animations;
using Android.Widget;

using AndroidX.AppCompat.App;

using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Connection;

using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(NoHistory = true,
        Theme = "@style/MyTheme.Splash",
        MainLauncher = true
        , Exported = true
        )]
    public class SplashScreen : AppCompatActivity
    {
        /// <summary>
        /// Null while the decision is pending. It is written by the background decision task and
        /// polled by the post-animation loop; each return path of
        /// ShowEnterByMobileNumberIfNeedAsync sets it.
        /// </summary>
        bool? showSliderPage;

        DB db;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A notification tap delivers its payload as JSON under notify_item_json. If a target
            // screen is started, the splash layout, database and timers are skipped.
            if (Intent.Extras != null)
            {
                var notifyJson = Intent.Extras.GetString("notify_item_json");
                if (!string.IsNullOrEmpty(notifyJson))
                {
                    var notify = JsonConvert.DeserializeObject<NotifyItems>(notifyJson);

                    var resultAction = ShowNotifActivity(notify);

                    if (resultAction)
                    {
                        return;
                    }
                }
            }

            db = new DB();

            SetContentView(Resource.Layout.activity_splash);

            var view = FindViewById(Resource.Id.mainForm);
            view.Alpha = 0;

            var ttf = FontSystem.Get_iran_sans(this);

            var tv_version = FindViewById<TextView>(Resource.Id.tv_version);
            var tv_appname = FindViewById<TextView>(Resource.Id.tv_appname);
            tv_appname.Typeface = ttf;
            tv_version.Typeface = ttf;

            if (AppConstant.IsAppParent)
            {
                tv_appname.Text = GetString(Resource.String.app_name_parent);
            }
            else
            {
                tv_appname.Text = GetString(Resource.String.app_name_student);
            }

            // Appends the app version with a space on each side, converted to Persian digits when
            // the device language starts with fa.
            tv_appname.Text += MyContextWrapper.GetDeviceLanguage().StartsWith("fa") ?
                " " + Utils.GetCurrentVersion(this).ToPersianNumber() + " " :
                " " + Utils.GetCurrentVersion(this) + " ";


            view.Animate().Alpha(1.0f).SetDuration(1001).WithEndAction(new Java.Lang.Runnable(() =>
            {
                Task.Run(async () =>
                {
                    // Waits on a pool thread until the decision task has set the flag, checking
                    // every 110 ms.
                    while (!showSliderPage.HasValue)
                    {
                        await Task.Delay(110);
                    }

                    if (showSliderPage.Value)
                    {
                        // Navigation is posted back to the main looper after 59 ms, and the flag
                        // is read again there before the next screen starts.
                        new Handler(MainLooper).PostDelayed(() =>
                        {
                            if (showSliderPage.Value)
                            {
                                if (SpecialApp.IsSpecial)
                                {
                                    var intent = new Intent(this, typeof(LoginActivity));
                                    StartActivity(intent);
                                    Finish();
                                }
                                else
                                {
                                    StartActivity(typeof(FirstSliderActivity));
                                }
                            }

                        }, 59);
                    }
                });
            })).Start();


            // Starts the decision 110 ms after OnCreate and runs it on the thread pool rather than
            // the UI thread.
            new Handler(MainLooper).PostDelayed(() =>
            { //تاخیر دادیم چون گاهی سایت گاید و حتی سایت ورود یافت نمی شد 
                Task.Run(async () =>
                {
                    await ShowEnterByMobileNumberIfNeedAsync();
                });
            }, 110);
        }

        async Task ShowEnterByMobileNumberIfNeedAsync()
        {
            // Apps that are not special skip every check below and take the default path.
            if (!SpecialApp.IsSpecial)
            {
                showSliderPage = true;
                return;
            }

            // With no academy rows stored, the list is fetched first; if that fails, the default
            // path is taken.
            if (db.Table<Tbl_Academy>().Count() == 0)
            {
                //اطلاعات دانشگاه نداریم 
                var r = await GetAcademyAsync();

                if (!r)
                {
                    showSliderPage = true;
                    return;
                }
            }

            if (BrimevelApp.Instance.IsUserLogin)
            {
                //قبلا کاربر لاگین بوده 
                showSliderPage = true;
                return;
            }

            var portalUrl = db.Table<Tbl_Academy>().Select(x => x.PortalUrl).FirstOrDefault();

            if (string.IsNullOrEmpty(portalUrl))
            {
                showSliderPage = true;
                return;
            }

            portalUrl = portalUrl.Replace("http://", "https://");

            var apiUrl = portalUrl + "Api/Anonymus/GetFirstConfig";


            // A GET with no body. Any failure, empty content or JSON that fails to parse leaves
            // the default path in place.
            var result = await HttpClientHelper.RequestWebApiAsync(this, apiUrl, RequestTypes.GetData, null, null, false, false, false);


            if (!result.Success)
            {
                showSliderPage = true;
                return;
            }


            if (string.IsNullOrEmpty(result.Content))
            {
                showSliderPage = true;
                return;
            }


            FirstConfigModel firstConfig = null;
            try
            {
                firstConfig = JsonConvert.DeserializeObject<FirstConfigModel>(result.Content);
            }
            catch (JsonException)
            {
            }

            if (firstConfig == null)
            {
                showSliderPage = true;
                return;
            }

            if (firstConfig.LoginByMobileNumber)
            {
                // The flag is set to false before the new screen starts, so the polling loop ends
                // without navigating.
                showSliderPage = false;
                ShowLoginByMobileNumberActivity();
            }
            else
            {
                showSliderPage = true;
            }
        }

        void ShowLoginByMobileNumberActivity()
        {
            var intent = new Intent(this, typeof(LoginByMobileNumberActivity));
            // ClearTask with NewTask makes the mobile-number login the root of a fresh task,
            // dropping the back stack, and Finish closes the splash.
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }
        async Task<bool> GetAcademyAsync()
        {
            // Chooses the parent or student app key and posts it. On success the whole Tbl_Academy
            // table is replaced with the returned list.
            var url = Utils.BaseAppsUrl + "Api/Anonymus/GetAcademyListByKey";

            var key = BrimevelApp.Instance.StudentAppKey;

            if (AppConstant.IsAppParent)
            {
                key = BrimevelApp.Instance.ParentAppKey;
            }

            var req = new GetAcademyListByKey_Request
            {
                AppKey = key,
                MyContextWrapper = ""
            };

            var result = await HttpClientHelper.RequestWebApiAsync(this, url, Models.RequestTypes.Post, req,
                HttpClientHelper.offlineServiceUnavailableErrorMessage, showUnexpectedError: false);

            if (!result.Success)
            {
                return false;
            }

            // Parse errors are swallowed and treated like a missing body: the method returns false
            // without touching the stored rows.
            ResultModel<List<AcademyModel>> academies = null;
            try
            {
                academies = result.Content.DeserializeToType<ResultModel<List<AcademyModel>>>();
            }
            catch (Exception)
            {
            }

            if (academies?.Body == null)
            {
                return false;
            }

            // An empty but present Body still clears the table and returns true; the later
            // PortalUrl lookup then finds nothing, and the default path is taken.
            db.DeleteAll<Tbl_Academy>();

            db.InsertAll(academies.Body.Select(x => new Tbl_Academy(x)));

            return true;
        }

        bool ShowNotifActivity(NotifyItems notify)
        {
            // NotifyType 0 opens the system-message screen and 1 the chat room. Any other type, or
            // a chat room with no Me value on a logged-in academy, returns false, so the normal
            // splash runs.
            Intent intent = null;

            if (notify.NotifyType == 0) //NotifyType.SystemMassage
            {
                intent = notify.GetSysMsgScreen(this);
            }
            else if (notify.NotifyType == 1) //NotifyType.ChatRoom
            {
                string me = null;

                // Opens its own short-lived DB, because the db field is not yet created when this
                // runs from OnCreate.
                using (var db = new DB())
                {
                    me = db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => x.Me).FirstOrDefault();
                }

                if (string.IsNullOrEmpty(me))
                {
                    return false;
                }

                intent = notify.GetChatRoomActivity(this, me);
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
