/*
 * Decides where the app goes at startup, based on the academies saved in the local SQLite
 * database. If any saved academy has an empty or null PortalUrl, every saved academy is posted to
 * the server and the reply replaces the local rows before LoginActivity opens. If all academies
 * have a PortalUrl, LoginActivity opens directly. If none are saved, a setting is written and the
 * user goes to FirstEnter, either directly or after an image slider. The slider's enter button
 * only appears on the last slide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Me.Relex.CircleIndicatorLib;
using Newtonsoft.Json;
using SQLite;
using Java.Lang;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(
        Theme = "@style/AppTheme.NoActionBar",
        ScreenOrientation = ScreenOrientation.Portrait,
        Label = "@string/app_name",
        HardwareAccelerated = false)]
    public class FirstSliderActivity : AppCompatActivity
    {
        /// <summary>
        /// Declared async void so it can await the refresh request. It returns to the framework at
        /// the first await, and the refresh layout stays on screen until the reply arrives.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var db = new DB();
                // Any saved academy routes to the login flow. An empty table routes to onboarding.
                if (db.Table<Tbl_Academy>().Count() > 0)
                {
                    // A single incomplete row is enough to trigger a refresh. For example, with
                    // two academies where one has PortalUrl null, the whole list is sent and
                    // replaced.
                    if (db.Table<Tbl_Academy>().Any(x => x.PortalUrl == "" || x.PortalUrl == null))
                    {
                        SetContentView(Resource.Layout.layout_refresh_academyLogin);
                        try
                        {
                            // Only these six fields of each row are sent. AcademyLogo and
                            // PortalUrl are left out, and the anonymous property names become the
                            // JSON keys.
                            var json = JsonConvert.SerializeObject(
                                db.Table<Tbl_Academy>().Select(x => new
                                {
                                    x.AcademyId,
                                    x.IsLogin,
                                    x.Password,
                                    x.UserName,
                                    x.BranchId,
                                    x.AcademyName
                                }).ToList()
                            );

                            var url = AppConstant.BASESERVER_RefreshAcademies;

                            // The server receives form fields. IsSpecial is sent as the text "1"
                            // or "0", and SerializedList carries the JSON built above.
                            var dictionary = new Dictionary<string, string>();
                            dictionary.Add("AppType", AppConstant.AppUserType);
                            dictionary.Add("PlatformType", AppConstant.PlatformType);
                            dictionary.Add("IsSpecial", SpecialApp.IsSpecial ? "1" : "0");
                            dictionary.Add("SerializedList", json);

                            var result = await HttpClientHelper.RequestWebApiAsync(
                                url,
                                RequestTypes.PostDataByDictionary,
                                null,
                                dictionary,
                                false,
                                false,
                                true
                            );

                            if (result.Success)
                            {
                                var content = result.Content;
                                var list = JsonConvert.DeserializeObject<List<AcademyModel>>(content);
                                // A null or empty reply list counts as a failure: the toast is
                                // shown and the screen closes without touching the saved rows.
                                if (list != null && list.Count > 0)
                                {
                                    var db2 = new DB();
                                    // Makes sure the table exists before the delete and insert
                                    // below run against it.
                                    db2.CreateTable<Tbl_Academy>();
                                    // The saved academies are replaced by the server's list in
                                    // one transaction; if InsertAll fails, the delete is rolled
                                    // back and the catch below closes the screen.

                                    var academies = new List<Tbl_Academy>();
                                    // Each server item is copied field by field, so the new rows
                                    // carry PortalUrl and AcademyLogo from the reply.
                                    foreach (var item in list)
                                    {
                                        academies.Add(new Tbl_Academy
                                        {
                                            AcademyId = item.AcademyId,
                                            AcademyName = item.AcademyName,
                                            AcademyLogo = item.AcademyLogo,
                                            BranchId = item.BranchId,
                                            IsLogin = item.IsLogin,
                                            Password = item.Password,
                                            UserName = item.UserName,
                                            PortalUrl = item.PortalUrl
                                        });
                                    }

                                    db2.RunInTransaction(() =>
                                    {
                                        db2.DeleteAll(db2.Table<Tbl_Academy>().Table);
                                        db2.InsertAll(academies);
                                    });

                                    Intent intent = new Intent(this, typeof(LoginActivity));
                                    // Login opens with ClearTop and NewTask, and Finish closes
                                    // this screen, so Back does not return to the refresh layout.
                                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                                    StartActivity(intent);
                                    Finish();
                                    return;
                                }
                                else
                                {
                                    Utils.ToastShow(this, GetString(Resource.String.error_refresh_failed), true);
                                    Finish();
                                    return;
                                }
                            }
                            else
                            {
                                Utils.ToastShow(this, result.Message, true);
                                Finish();
                                return;
                            }
                        }
                        catch
                        {
                            // Any exception from the request, the parsing or the database write
                            // ends here. It shows the same message as an empty reply and closes
                            // the screen.
                            Utils.ToastShow(this, GetString(Resource.String.error_refresh_failed), true);

                            Finish();
                        }
                    }
                    else
                    {
                        // Every academy already has a PortalUrl, so no request is made and login
                        // opens without extra flags.
                        var intent = new Intent(this, typeof(LoginActivity));
                        StartActivity(intent);
                        Finish();
                    }
                }
                else
                {
                    // Stores "3" under this settings key on the onboarding path only. The login
                    // paths above leave it unchanged.
                    Settings.SetValue(SettingsKeys.SetUpdateConfigForFilesDirectory, "3");

                    if (!SpecialApp.HasSlider)
                    {
                        var intent = new Intent(this, typeof(FirstEnter));
                        StartActivity(intent);
                        Finish();
                    }
                    else
                    {
                        // Calls the private parameterless method below, not Android's
                        // StartActivity(Intent).
                        StartActivity();
                    }
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }
        
        /// <summary>
        /// Builds the slider. Images are looked up by name, the pager gets an adapter, and the
        /// enter button's visibility is tied to the selected page.
        /// </summary>
        private void StartActivity()
        {
            try
            {
                SetContentView(Resource.Layout.FirstSliderLayout);
                var btnEnter = FindViewById<WelnenexTextView>(Resource.Id.btnEnter);
                var indicator = FindViewById<CircleIndicator>(Resource.Id.indicator);

                // Each tap waits 250 ms on a pool thread and then hops back to the UI thread,
                // because BtnEnter_Click changes views and starts an activity.
                btnEnter.Click += (s, e) => { Task.Run(async () =>
                {
                    await Task.Delay(250);

                    
                    RunOnUiThread(() => { BtnEnter_Click(s, e); });

                }); };

                var vpPager = FindViewById<ViewPager>(Resource.Id.vpPager);

                var images = new List<int>();
                // The slide count comes from a string resource. For example, "3" yields slide1,
                // slide2 and slide3. A non-numeric value throws, and the catch below logs it.
                var total = int.Parse(GetString(Resource.String.slides_count));
                for (int i = 1; i <= total; i++)
                {
                    string resourceName = "slide" + i.ToString();
                    // GetIdentifier yields 0 for a missing drawable, and that 0 is still added to
                    // the list.
                    images.Add(Resources.GetIdentifier(resourceName, "drawable", PackageName));
                }

                // A count of zero or less leaves the pager empty and the enter button never
                // appears.
                if (images.Count == 0)
                    return;

                var adapter = new FirstSliderAdapter(this, images);
                vpPager.Adapter = adapter;

                // With one slide there is nothing to swipe to, so the indicator is hidden and the
                // button shows at once.
                if (images.Count == 1)
                {
                    indicator.Visibility = ViewStates.Gone;
                    var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.to_scale_up);
                    btnEnter.StartAnimation(animation);
                    btnEnter.Visibility = ViewStates.Visible;
                }
                else
                {
                    // For example, with four slides, reaching position 3 shows the button and
                    // hides the indicator.
                    vpPager.PageSelected += (s, e) =>
                    {
                        if (e.Position == images.Count - 1)
                        {
                            indicator.Visibility = ViewStates.Gone;
                            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.to_scale_up);
                            btnEnter.StartAnimation(animation);
                            btnEnter.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            // The visibility check keeps the scale-down animation from replaying
                            // on every move between earlier pages.
                            if (btnEnter.Visibility == ViewStates.Visible)
                            {
                                indicator.Visibility = ViewStates.Visible;
                                var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.to_scale_down);
                                btnEnter.StartAnimation(animation);
                                btnEnter.Visibility = ViewStates.Gone;
                            }
                        }
                    };
                
                    // The indicator is bound only when there is more than one slide.
                    indicator.SetViewPager(vpPager);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }

        /// <summary>
        /// Hides the tapped button before navigating. FirstEnter then opens as a new task and this
        /// screen finishes.
        /// </summary>
        private void BtnEnter_Click(object sender, EventArgs e)
        {
            (sender as WelnenexTextView).Visibility = ViewStates.Gone;
            var intent = new Intent(this, typeof(FirstEnter));
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }
    }
}
