/*
 * Lists the student's final quizzes without any filter and opens a chosen one in
 * OnlineTrainingActivity. OnCreate sets up the views and starts a single list request. A click
 * then runs the same participation-URL request and error handling as the session screen, under
 * this screen's name. Going offline cancels pending requests, and reconnecting reloads the list.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters.Quiz;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Quiz;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Screens.Quiz
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
         Theme = "@style/AppTheme.NoActionBar", Exported = true)]

    class QuizTermicActivity : BaseActivity
    {

        RecyclerView rvMain;
        OperationResult<List<SessionQuizModel>> model;

        ProgressBar progressBar;
        WelnenexTextView noDataForm;
        View mainForm;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // As on the session screen, the base gets a fresh bundle carrying only the title, with
            // no filterable flag.
            SetContentView(Resource.Layout.activity_quiz_termic);
            Bundle bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.TermicTest));

            base.OnCreate(bundle);
            InitWidget();

            InitRequestsAsync();
        }
        void InitWidget()
        {
            mainForm = FindViewById<ViewGroup>(Resource.Id.form_main);
            progressBar = FindViewById<ProgressBar>(Resource.Id.pbar_load);
            noDataForm = FindViewById<WelnenexTextView>(Resource.Id.form_noData);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rv_main);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
        }


        /// <summary>
        /// Loading state used before a retry or a quiz request: list and no-data text hidden,
        /// spinner shown at full opacity.
        /// </summary>
        void BeginReciveData()
        {
            rvMain.Visibility = ViewStates.Gone;
            noDataForm.Visibility = ViewStates.Gone;

            progressBar.Visibility = ViewStates.Visible;
            progressBar.Alpha = 1;
        }

        async void InitRequestsAsync()
        {
            try
            {
                // The request carries no query parameters, so every load asks for the same list.
                var result = await HttpClientHelper.RequestWebApiAsync(this,
                    $"Api/Student/Quiz/GetFinalQuizList", RequestTypes.GetData, header: Header);
                if (!result.Online)
                {
                    // The spinner stays up until OnInternetConnected runs the load again.
                    OnNoInternetConnected();
                    return;
                }

                progressBar.Visibility = ViewStates.Gone;
                // Unlike the session screen, a failed status skips parsing and shows the no-data
                // text without an alert.
                if (result.Success)
                {
                    model = JsonConvert.DeserializeObject<OperationResult<List<SessionQuizModel>>>(result.Content);
                    if (model?.Data?.Count > 0)
                    {
                        InitViews();
                        return;
                    }
                }
                // Reached on a failed status, a null result, null Data or zero items. No retry is
                // offered here.
                noDataForm.Visibility = ViewStates.Visible;
            }
            catch
            {
                // Only exceptions offer a retry, which resets the loading state and repeats the
                // request.
                Utils.ShowAlert(this, Resource.String.ProblemInConnecting, InteractiveAlertStyle.Error, () =>
                 {
                     BeginReciveData();
                     InitRequestsAsync();
                 });
            }
        }

        void InitViews()
        {
            var typeface = FontSystem.Get_iran_sans(this);
            var mAdapter = new SessionQuizAdapter(this, model.Data);
            mAdapter.ItemClicked += Adapter_ItemClicked;

            // rvMain is made visible here, so a retry after BeginReciveData shows it again.
            rvMain.SetAdapter(mAdapter);
            rvMain.Visibility = ViewStates.Visible;
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        async void Adapter_ItemClicked(SessionQuizModel p)
        {
            BeginReciveData();
            try
            {
                // Same participation request as the session screen, with activityName set to this
                // screen.
                var result = await HttpClientHelper.RequestWebApiAsync(this,
                    $"Api/Student/Quiz/GetParticipateUrl?telvebexQuizId={p.Id}&entryId={p.EntryId}&quizType={p.QuizType}&activityName=QuizTermicActivity",
                    RequestTypes.GetData);

                if (result.Success)
                {
                    var opResult = JsonConvert.DeserializeObject<OperationResult<MobileBrowserModel>>(result.Content);
                    // Fails when the result is unsuccessful or has no URL; an empty server message
                    // falls back to the generic server-problem text.
                    if (!opResult.Success || string.IsNullOrEmpty(opResult.Data?.Url))
                    {
                        if (string.IsNullOrEmpty(opResult.Message))
                            opResult.Message = GetString(Resource.String.ProblemInServer);
                        Utils.ShowAlert(this, opResult.Message, InteractiveAlertStyle.Error);
                    }
                    else
                        OpenUrl(opResult.Data);
                }
                else
                {
                    // A network failure shows the connection text; otherwise the transport's own
                    // message is shown.
                    if (!result.Online)
                        Utils.ShowAlert(this, Resource.String.ProblemInConnecting, InteractiveAlertStyle.Error);
                    else
                        Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                }
            }
            catch
            {
                Utils.ShowAlert(this, Resource.String.SorryForThisProblem, InteractiveAlertStyle.Error);
            }

            // Runs after every outcome, so the list is shown again once the request ends.
            rvMain.Visibility = ViewStates.Visible;
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }
        /// <summary>
        /// Passes the browser model as JSON with the quiz flag set.
        /// </summary>
        void OpenUrl(MobileBrowserModel data)
        {
            var intent = new Intent(this, typeof(OnlineTrainingActivity));
            intent.PutExtra("IsFromQuizTag", true);
            intent.PutExtra("JsonDataTag", JsonConvert.SerializeObject(data));
            StartActivity(intent);
        }
        /// <summary>
        /// Pending requests are cancelled and the main form is passed to the animation helper with
        /// false instead of true.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }
        /// <summary>
        /// Reconnecting repeats the unfiltered list request.
        /// </summary>
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
    }
}
