/*
 * Routes app launch, much like a splash screen, based on whether any academy is saved in
 * Tbl_Academy. With saved academies it goes to LoginActivity, and a second branch can instead
 * refresh the academy rows from the server and then open LoginActivity. With none saved it writes
 * a setting, then either opens FirstEnter directly (special app with no slides) or shows an image
 * slider. The slider's enter button appears on the last slide and leads to FirstEnter.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Me.Relex.CircleIndicatorLib;
using AndroidX.ViewPager.Widget;
using System.Collections.Generic;
using System;
using System.Linq;
using Android.Views.Animations;
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using Google.Android.Material.Snackbar;
using BRIMEVEL.AndroidApp.Student.Database;
using SQLite;
using Newtonsoft.Json;
using BRIMEVEL.AndroidApp.Student.Models;
using System.Net.Http;
using System.Text;
using Android.Runtime;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(Label = "@string/app_name", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class FirstSliderActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Button btnEnter;
        /// <summary>
        /// Reads the count_slide string resource as an integer; a non-numeric value makes int.Parse
        /// throw, which OnCreate catches and logs.
        /// </summary>
        private bool HasSlider
        {
            get
            {
                var count = int.Parse(Resources.GetString(Resource.String.count_slide));
                return count > 0;
            }
        }

        /// <summary>
        /// async void, so the outer catch is the only place errors from the await below are
        /// handled; they are logged and the activity stays open.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                using (DB db = new DB())
                {
                    var count = db.Table<Tbl_Academy>().Count();
                    if (count > 0)
                    {
                        var chechIfNull = db.Table<Tbl_Academy>().Any(x => x.PortalUrl == null || x.PortalUrl == "");
                        chechIfNull = false;
                        if (chechIfNull)
                        {
                            SetContentView(Resource.Layout.app4_activity_splash);

                            try
                            {
                                // Only the listed columns of the saved academies are serialized,
                                // including IsLogin and Password, and sent as SerializedList.
                                var serialList = JsonConvert.SerializeObject(db.Table<Tbl_Academy>().Select(x => new { x.AcademyId, x.IsLogin, x.Password, x.UserName, x.BranchId, x.AcademyName }).ToList());
                                var url = AppConstant.BASESERVER_RefreshAcademies;
                                var dictionary = new Dictionary<string, string>()
                                {
                                    { "AppType", AppConstant.AppUserType },
                                    { "PlatformType", "4" },
                                    { "IsSpecial", SpecialApp.IsSpecial?"1":"0" },
                                    { "SerializedList", serialList},
                                };
                                // IsSpecial is sent as "1" or "0" so the same endpoint serves
                                // special and regular builds.
                                var resultAcademy = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.PostDataByDictionary, dictionary: dictionary, onlyHeaders: false, supportedToMessage: false, getBody: true);
                                if (resultAcademy.Success)
                                {
                                    var result = resultAcademy.Content;
                                    var academies = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AcademyModel>>(result);
                                    if (academies != null && academies.Count != 0)
                                    {
                                        DB cur = new DB();
                                        cur.CreateTable<Tbl_Academy>();
                                        var dbAcademies = new List<Tbl_Academy>();

                                        // Unlike FirstEnter, IsLogin and Password are taken from
                                        // the server response instead of being reset.
                                        foreach (var model in academies)
                                            dbAcademies.Add(new Tbl_Academy() { AcademyId = model.AcademyId, AcademyName = model.AcademyName, AcademyLogo = model.AcademyLogo, BranchId = model.BranchId, IsLogin = model.IsLogin, Password = model.Password, UserName = model.UserName, PortalUrl = model.PortalUrl });
                                        // Replaced in one transaction, so a failed insert
                                        // keeps the saved academies.
                                        cur.RunInTransaction(() =>
                                        {
                                            cur.DeleteAll(cur.Table<Tbl_Academy>().Table);
                                            cur.InsertAll(dbAcademies, true);
                                        });

                                        var intent = new Intent(this, typeof(LoginActivity));
                                        // As in FirstEnter, the first academy's DefaultLanguage
                                        // sets the app language before LoginActivity opens with
                                        // NewTask and ClearTop.
                                        PreferencesManager.Language = academies[0].DefaultLanguage;
                                        intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                                        StartActivity(intent);
                                        Finish();
                                    }
                                    else
                                    {
                                        Utils.ToastShow(this, GetString(Resource.String.barcode_not_found), true, false);
                                        Finish();
                                    }
                                }
                                else
                                {
                                    // An offline failure gets the no-internet toast; any other
                                    // failure shows the server's message. Both close the activity.
                                    if (!resultAcademy.Online)
                                    {
                                        Utils.ToastShow(this, Resource.String.no_internet_connection, true);
                                        Finish();
                                        return;
                                    }
                                    Utils.ToastShow(this, resultAcademy.Message, true, false);
                                    Finish();
                                }
                            }
                            catch
                            {
                                // Any exception in the refresh closes the activity without a
                                // message.
                                Finish();
                            }
                        }
                        else
                        {
                            // Saved academies are used as they are and the user goes straight to
                            // login.
                            var intent = new Intent(this, typeof(LoginActivity));
                            StartActivity(intent);
                            Finish();
                        }
                    }
                    else
                    {
                        // Written on every launch that finds no saved academy, before the screen
                        // is chosen.
                        Settings.SetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "3");
                        // A special app with no slides skips the slider; in every other case the
                        // slider is shown, even for special apps.
                        if (!HasSlider && SpecialApp.IsSpecial)
                        {
                            Intent intent = new Intent(this, typeof(FirstEnter));
                            StartActivity(intent);
                            Finish();
                            return;
                        }
                        else
                            StartActivity();
                    }
                }
            }
            catch (Exception e)
            { ErrorManager.AddLog(e); }
        }

        /// <summary>
        /// Parameterless overload separate from Android's StartActivity(Intent); it builds the
        /// slider screen.
        /// </summary>
        void StartActivity()
        {
            try
            {
                SetContentView(Resource.Layout.app4_activity_startup);
                btnEnter = FindViewById<Button>(Resource.Id.btn_enter);
                btnEnter.SetTypeface(FontSystem.Get_iran_sans(this), Android.Graphics.TypefaceStyle.Normal);
                var indicator = FindViewById<CircleIndicator>(Resource.Id.indicator_default);
                btnEnter.Click += BtnEnter_Click;

                var viewPager = FindViewById<ViewPager>(Resource.Id.viewpager_default);
                List<int> images = new List<int>();
                // Drawable ids come from names slide1 to slideN, where N is count_slide;
                // GetIdentifier returns 0 for a name with no drawable.
                var count = int.Parse(Resources.GetString(Resource.String.count_slide));
                for (int i = 1; i <= count; i++)
                    images.Add(Resources.GetIdentifier("slide" + i, "drawable", PackageName));

                // With no slides the layout stays up with the click handler attached, but no
                // adapter is set and the button keeps its layout visibility.
                if (images.Count == 0)
                    return;

                var sliderAdapter = new FirstSliderAdapter(this, images);
                viewPager.Adapter = sliderAdapter;

                // With a single slide the indicator is hidden and the enter button slides in at
                // once.
                if (images.Count == 1)
                {
                    indicator.Visibility = Android.Views.ViewStates.Gone;

                    Android.Views.Animations.Animation animation4 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.slide_in_left);
                    btnEnter.StartAnimation(animation4);
                    btnEnter.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    // With 3 slides, position 2 hides the indicator and slides the button in;
                    // going back to position 1 slides it out and shows the indicator again.
                    // Position 0 after 1 changes nothing because the button is already gone.
                    viewPager.PageSelected += (s, e) =>
                    {
                        if (e.Position == images.Count - 1)
                        {
                            indicator.Visibility = Android.Views.ViewStates.Gone;
                            Android.Views.Animations.Animation animation4 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.slide_in_left);
                            btnEnter.StartAnimation(animation4);
                            btnEnter.Visibility = Android.Views.ViewStates.Visible;
                        }
                        else
                        {
                            if (btnEnter.Visibility == Android.Views.ViewStates.Visible)
                            {
                                indicator.Visibility = Android.Views.ViewStates.Visible;
                                Android.Views.Animations.Animation animation2 = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.slide_in_right);
                                btnEnter.StartAnimation(animation2);
                                btnEnter.Visibility = Android.Views.ViewStates.Gone;
                            }
                        }
                    };
                    // The indicator is bound only when there are at least two slides.
                    indicator.SetViewPager(viewPager);
                }
            }
            catch { }
        }

        /// <summary>
        /// After 200 ms on the main looper the button is hidden so it cannot be tapped again.
        /// FirstEnter then opens with NewTask and ClearTop and this activity finishes.
        /// </summary>
        void BtnEnter_Click(object sender, EventArgs e)
        {
            Action action = () =>
            {
                btnEnter.Visibility = Android.Views.ViewStates.Gone;
                Intent intent = new Intent(this, typeof(FirstEnter));
                intent.AddFlags(ActivityFlags.NewTask |
                              ActivityFlags.ClearTop);
                StartActivity(intent);
                this.Finish();
            };
            var handler = new Handler(Looper.MainLooper);
            handler.PostDelayed(action, 200);
        }
    }
}
