/*
 * Lists the surveys available to the student and opens the chosen survey's URL outside the app.
 * The screen can also be reached through a brimevel link whose path starts with
 * /SurveyListActivity. ShowResult reads that link and, when it matches, requests the list in an
 * after-survey mode. In that mode, surveys already marked as rated are handed to HaveRateActivity
 * through an alert instead of showing the list. Otherwise the reply builds a fresh adapter on the
 * model's data and swaps the progress bar for the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;

using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar",
        Exported = true)]
    [IntentFilter(new[] { "android.intent.action.VIEW" },
        Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" },
        DataScheme = "brimevel",
        DataHost = "Ir.ixdelixcomplex.student",
        DataPathPrefix = "/SurveyListActivity")]
    public class SurveyListActivity : BaseActivity
    {
        public const int MenuId = Resource.Id.menuSurveyListActivity;

        RecyclerView rvMain;
        Android.Widget.ProgressBar progressbar;
        Android.Views.ViewGroup mainForm;
        OnlinePaymentAdapter adapter;
        SurverListResponseModel model;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_survey_list);

            // A new bundle carrying only the screen title is passed to the base class in place of
            // savedInstanceState.
            Bundle bundle = new Bundle();
            bundle.PutString(BaseActivity.ACTIVITY_TITLE, GetString(Resource.String.MenuSurveys));
            base.OnCreate(bundle);
            InitWidget();
            ShowResult();
        }

        private void ShowResult()
        {
            // Makes sure exactly one request is made. The deep-link branch clears this after
            // starting its own request, and an exception raised before that point falls through to
            // the normal request.
            var flagCallInitRequests = true;
            try
            {
                var data = this.Intent.Data;
                var host = data?.Host ?? "";
                // The host must exactly match the host declared in the intent filter; the
                // comparison is a case-sensitive string match.
                if (host == "Ir.ixdelixcomplex.student")
                {
                    var slugs = data.PathSegments;
                    var count = slugs?.Count ?? 0;

                    // Only a two-segment path, such as /SurveyListActivity/x, counts as returning
                    // from a survey; the bare prefix opens the normal list.
                    if (count == 2 && slugs[0] == "SurveyListActivity")
                    {
                        flagCallInitRequests = false;
                        InitRequestsAsync(isAfterSurveyDone: true);
                    }

                }
               
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

            if (flagCallInitRequests)
                InitRequestsAsync();
        }

        private void InitWidget()
        {
            mainForm = FindViewById<ViewGroup>(Resource.Id.mainForm);

            progressbar = FindViewById<ProgressBar>(Resource.Id.mainProgress);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rvMain);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvMain.HasFixedSize = true;
        }

        private async void InitRequestsAsync(bool isAfterSurveyDone = false)
        {
            var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.Survery, RequestTypes.GetData, null, null);

            if (!result.Success)
            {
                Utils.ToastShow(this, result.Message);
                return;
            }

            model = JsonConvert.DeserializeObject<SurverListResponseModel>(result.Content) as SurverListResponseModel;

            if (!model.Success)
            {
                Toast.MakeText(this, model.Message, ToastLength.Long).Show();
                return;
            }

            if (isAfterSurveyDone)
            {
                // اگر کاربر قبلا در این نظرسنجی شرکت کرده باشد
                var finishedItemWithHaveRateInDb = (model.Data?.Where(x => x.HaveRate == true)?.ToList());
                // A null Data list and a list with no rated entries both give a count of 0 and
                // fall through to the normal list.
                if ((finishedItemWithHaveRateInDb?.Count ?? 0) > 0)
                {
                    HaveRateModel haveRateModel = new HaveRateModel()
                    {
                        Items = new List<SurveyListItemModel>(finishedItemWithHaveRateInDb ?? new List<SurveyListItemModel>())
                    };
                    // The rated entries are sent to HaveRateActivity as JSON in an intent extra,
                    // together with a flag that marks the after-survey path.
                    var haveRateModelJson = JsonConvert.SerializeObject(haveRateModel);
                    Utils.Alert.ShowAlert(
                        context: this,
                        title: "قبلا در نظر سنجی شرکت کرده اید",
                        message: $"",
                        Android.SweetAlerts.InteractiveAlertStyle.Basic, 
                        okText: "نظر سنجی های تکمیل شده",
                        okAction: delegate 
                        {
                            var newIntent = new Intent(this, typeof(HaveRateActivity));
                            newIntent.PutExtra(AppConstant.FlagFromAfterSurvey, true);
                            newIntent.PutExtra(AppConstant.HaveRateModelJson, haveRateModelJson);
                            StartActivity(newIntent);
                            // Finishing here removes this screen from the back stack, so Back from
                            // the completed-surveys screen does not return to it.
                            Finish();
                        });
                    // The list is not built in this case, so the progress bar stays on screen
                    // behind the alert.
                    return;
                }
            }

            InitView();
        }

        private void InitView()
        {
            // Each call builds a new adapter over model.Data and replaces any previous adapter on
            // the RecyclerView.
            var adapter = new SurveyListAdapter(this, model.Data, Resource.Layout.single_survey_list);
            adapter.OnItemClicked += Adapter_OnItemClicked;
            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.anim_layout_animation_fall_down);
            rvMain.LayoutAnimation = new LayoutAnimationController(animation);
            rvMain.SetAdapter(adapter);
            Utils.ShowHideViewWithAnimation(mainForm, progressbar);
        }

        private void Adapter_OnItemClicked(SurveyListItemModel model)
        {
            if (string.IsNullOrEmpty(model.Url))
            {
                Utils.Alert.ShowAlert(this, "", "Url is empty");
                return;
            }
            var uri = Android.Net.Uri.Parse(model.Url);

            var intent = new Intent(Intent.ActionView, uri);
            // The URL is handed to whichever app handles it, in a new task, and this screen
            // finishes right after.
            intent.AddFlags(ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }

        public override void GotToOffLineMode()
        {
            // Pending requests across the whole app are cancelled before the form and progress bar
            // are toggled.
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressbar, false);
        }

        public override void OnInternetConnected()
        {
            // Reconnecting always requests in normal mode, even when the screen was opened from
            // the after-survey link.
            InitRequestsAsync();
        }

    }
}
