/*
 * Shows the student's quiz results in a filterable list and opens the result page of a chosen
 * attempt. InitRequestsAsync loads the results into model, and InitViews binds them to
 * QuizResultAdapter with two callbacks. Adapter_ItemClicked fetches the joins of a quiz, and
 * OpenResultAsync fetches a result link that OpenUrl opens in OnlineTrainingActivity. Two filter
 * switches feed FilterChanged, which tells the base class whether any filter is on. Going offline
 * cancels pending requests, and reconnecting reloads the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters.Quiz;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Quiz;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens.Quiz
{
    /// <summary>
    /// Locked to portrait. Since it is not exported, only this app can start it.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
                   Theme = "@style/AppTheme.NoActionBar",
                   Exported = false)]
    class QuizTermicResultActivity : BaseActivity, IFilterableActivity
    {
        #region Fields

        private RecyclerView rvMain;

        /// <summary>
        /// Overwritten on every load, including failed ones. InitViews only runs once it is
        /// non-null and its Success flag is true.
        /// </summary>
        private OperationResult<List<QuizResultModel>> model;
        private ProgressBar progressBar;

        private View mainForm;

        /// <summary>
        /// Layout of the filter panel, exposed through IFilterableActivity.
        /// </summary>
        public int FilterLayoutId => Resource.Layout.quiz_termic_result_filter;
        FilterWigets filterWigets;

        #endregion

        private void FilterWigets_FilterChanged()
        {
            FilterChanged();
        }

        /// <summary>
        /// hasFilter becomes true if either switch is on. With both switches off, the incoming
        /// value is passed through unchanged (false when called from the switch handler). The
        /// result goes to the base class.
        /// </summary>
        protected override void FilterChanged(bool hasFilter = false) // bool = HasFilter
        {
            if(filterWigets.SwitchCorrect.Checked)
                hasFilter = true;

            if (!hasFilter && filterWigets.SwitchNotCorrect.Checked)
                hasFilter = true;

            base.FilterChanged(hasFilter);
        }

        #region OnCreate

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_quiz_result);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.result));

            bundle.PutBoolean(IS_FILTERABLE, true);

            // The base class receives a bundle holding the title and IS_FILTERABLE = true, not
            // savedInstanceState.
            base.OnCreate(bundle);

            InitWidget();

            //SetFilterableActivity
            this.SetFilterableActivity(this);

            //FilterWigets
            filterWigets = new FilterWigets(this);
            // FilterWigets looks its switches up among this activity's views, so the filter layout
            // must already be in place when it is constructed. Each switch change then reaches the
            // FilterChanged override above.
            filterWigets.FilterChanged += FilterWigets_FilterChanged;

            // Fire-and-forget: the method is async void; a body that cannot be read is handled
            // inside it, but other exceptions from the request are not caught here.
            InitRequestsAsync();
        }

        #endregion

        #region InitWidget

        /// <summary>
        /// Only the list's layout manager is set here. The adapter is attached on each successful
        /// load.
        /// </summary>
        private void InitWidget()
        {
            mainForm = FindViewById<ViewGroup>(Resource.Id.main);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarLoading);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rvMain);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
        }

        #endregion

        #region InitRequestsAsync

        /// <summary>
        /// Called again on every reconnect, so each successful load builds a new adapter and
        /// replaces the old one. On any failure, Init is passed as the alert callback so the user
        /// can retry.
        /// </summary>
        /// <summary>
        /// Loads the results again (an alert's retry).
        /// </summary>
        void Init()
        {
            InitRequestsAsync();
        }

        /// <summary>
        /// Sends addPublicKey: true, which the per-item requests below do not send. It is started
        /// from OnCreate, from Init and from OnInternetConnected.
        /// </summary>
        private async void InitRequestsAsync()
        {
            //سابقه آزمون
            var result = await HttpClientHelper.RequestWebApiAsync(this,
                                                                   $"Api/Student/Quiz/GetQuizResult",
                                                                   RequestTypes.GetData,
                                                                   showLoading: true,
                                                                   addPublicKey: true);

            if (result.Success)
            {
                // Only a JsonException is caught, and it is turned into a null model. That way an
                // unreadable body and a literal null body both go through the same alert below.
                try
                {
                    model = JsonConvert.DeserializeObject<OperationResult<List<QuizResultModel>>>(result.Content);
                }
                catch (JsonException)
                {
                    model = null;
                }

                if (model == null)
                {
                    Utils.ShowAlert(this, Resource.String.msg_error_in_process_data, InteractiveAlertStyle.Error, Init);

                    return;
                }

                if (!model.Success)
                {
                    if (string.IsNullOrEmpty(model.Message))
                        model.Message = GetString(Resource.String.msg_error_in_process_data);

                    Utils.ShowAlert(this, model.Message, InteractiveAlertStyle.Error, Init);

                    return;
                }

                InitViews();
            }
            else if (!result.Online)
                Utils.ShowAlert(this, Resource.String.msg_connection_failed, InteractiveAlertStyle.Error, Init);
            else
                Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, Init);
        }

        #endregion

        #region InitViews

        private void InitViews()
        {
            var typeface = FontSystem.Get_iran_sans(this);

            // Each call builds a new adapter over model.Data. ItemClicked gives the adapter a
            // joins list, or null when this activity has already shown an alert or opened the
            // result itself.
            var adapter = new QuizResultAdapter(this, model.Data);
            adapter.OpenResultAsync = OpenResultAsync;
            adapter.ItemClicked += Adapter_ItemClicked;

            rvMain.SetAdapter(adapter);

            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        /// <summary>
        /// Returns the joins only when there are two or more. It returns null after a failure
        /// alert, for empty data, or for a single join. A single join, for example one with JoinId
        /// 7, is opened at once through OpenResultAsync without being awaited. Any exception is
        /// turned into a generic error alert.
        /// </summary>
        private async Task<List<QuizJoinModel>> Adapter_ItemClicked(QuizResultModel p)
        {
            try
            {
                // This dialog is shown alongside the request's own loading indicator and is
                // disposed when the response arrives.
                var progress = Utils.Alert.ProgressDialog(this);

                string url = $"Api/Student/Quiz/GetQuizJoins?telvebexQuizId={p.Id}&userToken={p.Token}";

                var result = await HttpClientHelper.RequestWebApiAsync(this,
                                                                        url,
                                                                        RequestTypes.GetData,
                                                                        showLoading: true);
                progress?.Dispose();

                if (result.Success)
                {
                    OperationResult<List<QuizJoinModel>> getQuizModel = JsonConvert.DeserializeObject<OperationResult<List<QuizJoinModel>>>(result.Content);

                    if (!getQuizModel.Success)
                    {
                        if (string.IsNullOrEmpty(getQuizModel.Message))
                            getQuizModel.Message = GetString(Resource.String.msg_error_in_process_data);

                        Utils.ShowAlert(this, getQuizModel.Message, InteractiveAlertStyle.Error, null);

                        return default;
                    }

                    var quizJoins = getQuizModel.Data;

                    // This check covers both null and empty Data.
                    if (!(quizJoins?.Any() == true))
                    {
                        Utils.ShowAlert(this, "no data", InteractiveAlertStyle.Error, null);
                        return default;
                    }

                    if (getQuizModel.Data.Count == 1)
                    {
                        OpenResultAsync(p.Id, getQuizModel.Data[0]);
                        return default;
                    }

                    return getQuizModel.Data;
                }
                else if (!result.Online)
                    Utils.ShowAlert(this, Resource.String.msg_connection_failed, InteractiveAlertStyle.Error, null);
                else
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);
            }
            catch
            {
                Utils.ShowAlert(this, Resource.String.msg_error_in_operation, InteractiveAlertStyle.Error, null);
            }

            return default;
        }

        #region OpenResultAsync

        /// <summary>
        /// Fetches the result link for one join. A server failure, or a missing or empty Url, shows
        /// the server's message or a default one. Any exception shows a generic error alert.
        /// </summary>
        private async Task OpenResultAsync(string quizId, QuizJoinModel joinModel)
        {
            try
            {
                var progress = Utils.Alert.ProgressDialog(this);

                string url = $"Api/Student/Quiz/GetTestResultLink?telvebexQuizId={quizId}&quizJoinId={joinModel.JoinId}";

                var result = await HttpClientHelper.RequestWebApiAsync(this,
                                                                        url,
                                                                        RequestTypes.GetData,
                                                                        showLoading: true);
                progress?.Dispose();

                if (result.Success)
                {
                    OperationResult<MobileBrowserModel> mobileBrowserModel = JsonConvert.DeserializeObject<OperationResult<MobileBrowserModel>>(result.Content);

                    if (!mobileBrowserModel.Success || string.IsNullOrEmpty(mobileBrowserModel.Data?.Url))
                    {
                        if (string.IsNullOrEmpty(mobileBrowserModel.Message))
                            mobileBrowserModel.Message = GetString(Resource.String.msg_error_in_process_data);

                        Utils.ShowAlert(this, mobileBrowserModel.Message, InteractiveAlertStyle.Error, null);

                        return;
                    }

                    OpenUrl(mobileBrowserModel.Data);
                }
                else if (!result.Online)
                    Utils.ShowAlert(this, Resource.String.msg_connection_failed, InteractiveAlertStyle.Error, null);
                else
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);
            }
            catch
            {
                Utils.ShowAlert(this, Resource.String.msg_error_in_operation, InteractiveAlertStyle.Error, null);
            }
        }
        /// <summary>
        /// The link data is passed as JSON under "JsonDataTag" together with "IsFromQuizTag" =
        /// true, so OnlineTrainingActivity must read those same keys.
        /// </summary>
        public void OpenUrl(MobileBrowserModel data)
        {
            Intent intent = new Intent(this, typeof(OnlineTrainingActivity));
            intent.PutExtra("IsFromQuizTag", true);
            intent.PutExtra("JsonDataTag", JsonConvert.SerializeObject(data));
            StartActivity(intent);
        }
        #endregion

        #endregion

        #region Events   

        /// <summary>
        /// Cancels pending requests across the app through the application instance, then calls the
        /// show/hide helper with false.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();

            Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }

        /// <summary>
        /// Reloads the results from scratch once the connection comes back.
        /// </summary>
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }

        #endregion

        /// <summary>
        /// Wraps the two filter switches. Any change to either switch raises FilterChanged, and the
        /// activity reads their Checked state through the two properties.
        /// </summary>
        class FilterWigets
        {
            private AndroidX.AppCompat.Widget.SwitchCompat switchCorrect, switchNotCorrect;

            public event Action FilterChanged;
                      
            /// <summary>
            /// Both switches are looked up by id in the given activity, so they must already be
            /// among its views. If either one is missing, subscribing to it throws.
            /// </summary>
            public FilterWigets(Activity context)
            {
                switchCorrect = context.FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.switch_correct);
                // These lambdas raise FilterChanged without a null check, so a handler has to be
                // attached before either switch changes.
                switchCorrect.CheckedChange += (s, e) => { FilterChanged(); };

                switchNotCorrect = context.FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.switch_not_correct);
                switchNotCorrect.CheckedChange += (s, e) => { FilterChanged(); };
            }

            public AndroidX.AppCompat.Widget.SwitchCompat SwitchCorrect => switchCorrect;
            public AndroidX.AppCompat.Widget.SwitchCompat SwitchNotCorrect => switchNotCorrect;
        }
    }
}
