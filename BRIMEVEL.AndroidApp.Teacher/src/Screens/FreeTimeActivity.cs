/*
 * Loads the free-time entries from the server and shows them in a list, and a submit icon posts
 * the entries back. The `list` field is the shared state: InitRequestsAsync fills it, Fill_Info
 * gives that same object to the adapter, and SaveChanges reads it when building the upload.
 * InitWidgets has to run before the first request, because the request callbacks use the recycler,
 * progress bar and icons it finds.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using Java.Lang;
namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar")]
    public class FreeTimeActivity : BaseActivity
    {
        /// <summary>
        /// The adapter and list are replaced on every successful load, including reloads from
        /// TestIsOnline.
        /// </summary>
        private FreeTimeAdapter adapter;
        private List<FreeTimeModel> list;
        private RecyclerView recycler;
        private ProgressBar mainProgressBar;
        private WelnenexTextView tvTitle;
        private View noDataForm;
        private ImageView ivSubmit, ivHomework;
        private WelnenexTextView tvSubmit, tvHomework;
        /// <summary>
        /// Public constant holding this screen's menu resource id.
        /// </summary>
        public const int MenuId = Resource.Id.menu_holydays;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.FreeTimeActivityLayout);

                // The base class receives a new bundle carrying only the title, not
                // savedInstanceState. The layout is set before the base call.
                var bundle = new Bundle();
                bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.free_time_activity_title));
                base.OnCreate(bundle);

                tvTitle = FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvTitle.Text = GetString(Resource.String.title_FreeTimes);

                InitWidgets();

                // Not awaited, so OnCreate returns while the request is still pending.
                InitRequestsAsync();
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        #region Methods

        /// <summary>
        /// Async void, so it can be started from OnCreate and TestIsOnline without awaiting it.
        /// </summary>
        public async void InitRequestsAsync()
        {
            var result = await HttpClientHelper.RequestWebApiAsync(AppConstant.GetFreeTime, RequestTypes.GetData);
            if (result.Success)
            {
                try
                {
                    // The reply is wrapped. When Result is true, Message holds the JSON array of
                    // entries, which is parsed in a second step.
                    DataBaseResult dr = JsonConvert.DeserializeObject<DataBaseResult>(result.Content);
                    if (dr.Result)
                    {
                        list = JsonConvert.DeserializeObject<List<FreeTimeModel>>(dr.Message);
                        Fill_Info();
                    }
                    else
                    {
                        // A false Result shows the no-data view instead of the list.
                        Utils.ShowHideViewWithAnimation(this.noDataForm, mainProgressBar, true, false);
                    }
                }
                catch (System.Exception ex)
                {
                    // An empty or unreadable reply shows the no-data view as well.
                    ErrorManager.AddLog(ex);
                    Utils.ShowHideViewWithAnimation(this.noDataForm, mainProgressBar, true, false);
                }
            }
            else
            {
                // A failed request only shows a toast, and the progress bar is left as it was.
                Utils.ToastShow(this, result.Message, true);
            }
        }

        private void Fill_Info()
        {
            try
            {
                // The adapter gets the same list instance that SaveChanges later uploads.
                adapter = new FreeTimeAdapter(this, list);
                var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_anim_from_end);
                recycler.LayoutAnimation = new LayoutAnimationController(animation);
                recycler.SetAdapter(adapter);

                // The same helper, paired with the main progress bar, runs for the list, both
                // icons and both labels. The labels are looked up by id rather than through the
                // fields.
                Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false);
                Utils.ShowHideViewWithAnimation(ivHomework, mainProgressBar, true, false);
                Utils.ShowHideViewWithAnimation(ivSubmit, mainProgressBar, true, false);
                Utils.ShowHideViewWithAnimation(FindViewById(Resource.Id.tvSubmit), mainProgressBar, true, false);
                Utils.ShowHideViewWithAnimation(FindViewById(Resource.Id.tvHomework), mainProgressBar, true, false);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        private void InitWidgets()
        {
            noDataForm = FindViewById(Resource.Id.noDataForm);

            mainProgressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);
            recycler = FindViewById<RecyclerView>(Resource.Id.rv_activities);
            recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));

            ivSubmit = FindViewById<ImageView>(Resource.Id.ivSubmit);
            ivHomework = FindViewById<ImageView>(Resource.Id.ivHomework);

            tvSubmit = FindViewById<WelnenexTextView>(Resource.Id.tvSubmit);
            tvHomework = FindViewById<WelnenexTextView>(Resource.Id.tvHomework);

            // The click posts SaveChanges to the main looper 250 ms later, so it runs on the UI
            // thread. Each tap schedules its own call.
            ivSubmit.Click += (s, e) =>
            {
                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    SaveChanges();
                }, 250);
            };
            // The homework icon starts hidden. Fill_Info passes it to the same show helper once
            // data loads.
            ivHomework.Visibility = ViewStates.Gone;
        }

        private async void SaveChanges()
        {
            try
            {
                // A faded submit icon (alpha below 1, e.g. 0.5) counts as nothing selected: a
                // toast is shown and no request is sent.
                if (ivSubmit.Alpha < 1f)
                {
                    Utils.ToastShow(this, GetString(Resource.String.exam_date_no_selected), true);
                    return;
                }

                var progressBar = FindViewById<ProgressBar>(Resource.Id.progress_button);
                // The submit icon and label give way to the button's own spinner. The finally
                // block swaps them back on every path.
                ivSubmit.Visibility = tvSubmit.Visibility = ViewStates.Gone;
                progressBar.Visibility = ViewStates.Visible;

                try
                {
                    // Builds the upload from four fields per entry in new objects, so any other
                    // fields are left at their defaults.
                    var tmp = new List<FreeTimeModel>();
                    list.ForEach(x =>
                    {
                        tmp.Add(new FreeTimeModel
                        {
                            FreeTimeDefaultID = x.FreeTimeDefaultID,
                            FreeTimeID = x.FreeTimeID,
                            Active = x.Active,
                            Exists = x.Exists,
                        });
                    });

                    var url = AppConstant.SetFreeTime;

                    var result = await HttpClientHelper.RequestWebApiAsync(
                        url,
                        RequestTypes.SendDataByDynamic,
                        tmp,
                        null,
                        true,
                        false,
                        false
                    );

                    if (result.Success)
                    {
                        var content = result.Content;
                        var resultModel = JsonConvert.DeserializeObject<DataBaseResult>(content);
                        // On success, the alert's callback closes the screen, so Finish runs only
                        // through that callback.
                        if (resultModel.Result)
                        {
                            Utils.ShowAlert(this,
                                GetString(Resource.String.setting_saved),
                                InteractiveAlertStyle.Success,
                                () =>
                                {
                                    Finish();
                                });
                        }
                        else
                        {
                            // An empty server message is replaced by a generic one so the alert is
                            // never blank.
                            string message = string.IsNullOrEmpty(resultModel.Message) ? GetString(Resource.String.error_result_empty) : resultModel.Message;
                            Utils.ShowAlert(this, GetString(Resource.String.setting_not_saved), message, InteractiveAlertStyle.Error);
                        }
                    }
                    else
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.setting_not_saved), result.Message, InteractiveAlertStyle.Error);
                    }
                }
                catch
                {
                    string message = GetString(Resource.String.error_deserilize_failed);
                    Utils.ShowAlert(this, GetString(Resource.String.error_deserilize_title), message, InteractiveAlertStyle.Error);
                }
                finally
                {
                    // Runs even on success, so the submit icon comes back while the success alert
                    // is open.
                    progressBar.Visibility = ViewStates.Gone;
                    ivSubmit.Visibility = tvSubmit.Visibility = ViewStates.Visible;
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// When the base class reports offline mode, pending requests are cancelled and the
        /// recycler is shown in place of the progress bar.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();

            Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false);
        }

        /// <summary>
        /// Going back online reruns the whole load, which builds a new adapter.
        /// </summary>
        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }

        #endregion
    }
}
