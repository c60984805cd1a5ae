/*
 * Shows a student's quiz results in a list loaded from the server, narrowed by optional filters,
 * and lets the student open the result page for a chosen quiz attempt. OnCreate builds the views
 * and a FilterWigets helper, then InitRequestsAsync posts the filter and fills the RecyclerView,
 * shows a no-data text, or shows an alert. A switch toggle, a course or class returned from
 * FilterActivity through OnActivityResult, or a cleared choice raises FilterWigets.FilterChanged.
 * That recomputes whether any filter is active and reloads from the first page. Tapping an item
 * fetches its joins and ends with a result link opened in OnlineTrainingActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters.Quiz;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Quiz;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Screens.Quiz
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    partial class QuizSessionResultActivity : BaseActivity, Helpers.IFilterableActivity
    {

        #region [ ـ\:Fields:/ـ ]

        private RecyclerView rvMain;
        /// <summary>
        /// Last successful server reply. InitViews reads its Data to build the adapter, so it must
        /// be assigned before InitViews runs.
        /// </summary>
        private OperationResult<List<QuizResultModel>> model;

        private ProgressBar progressBar;
        private View mainForm;
        private WelnenexTextView noDataForm;

        #endregion

        #region [ ـ\:EventHandlers:/ـ ]

        public int FilterLayoutId => Resource.Layout.filter_quizsession_result_student;
        /// <summary>
        /// Request codes that tell OnActivityResult which picker returned. The FilterWigets click
        /// handlers start FilterActivity with these same values.
        /// </summary>
        private const int SelectCourseRequestCode = 33;
        private const int SelectClassRequestCode = 44;
        private FilterWigets filterWigets;
        private void FilterWigets_FilterChanged() 
            => FilterChanged(false);

        /// <summary>
        /// hasFilter is true when any one of the four filter values is set. For example, with only
        /// a class chosen, the first three checks leave it false and the Class check sets it true.
        /// Each check runs only while hasFilter is still false. After base.FilterChanged gets the
        /// flag, the list is reloaded with the current filter.
        /// </summary>
        protected override void FilterChanged(bool hasFilter = false)
        {
            if (filterWigets.Corrected)
                hasFilter = true;

            if (!hasFilter)
                if (filterWigets.NotCorrected)
                    hasFilter = true;

            if (!hasFilter)
                if (filterWigets.Course != null)
                    hasFilter = true;

            if (!hasFilter)
                if (filterWigets.Class != null)
                    hasFilter = true;

            base.FilterChanged(hasFilter);
            InitRequestsAsync();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled picker returns a non-Ok result and leaves the current filter as it was.
            if (resultCode != Android.App.Result.Ok)
                return;
            if (requestCode == SelectCourseRequestCode)
            {

                // The picker returns its choice as a JSON string under the SelectedId key.
                // SetCourse stores it and raises FilterChanged, which triggers the reload.
                string str = data.GetStringExtra(FilterActivity.SelectedId);
                FilterModel selectedItem = JsonConvert.DeserializeObject<FilterModel>(str);
                filterWigets.SetCourse(selectedItem);
            }
            else if (requestCode == SelectClassRequestCode)
            {
                string str = data.GetStringExtra(FilterActivity.SelectedId);
                FilterModel selectedItem = JsonConvert.DeserializeObject<FilterModel>(str);
                filterWigets.SetClass(selectedItem);
            }
        }

        #endregion

        #region [ ـ\:Methods:/ـ ]

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The content view is set first because InitWidget and the FilterWigets constructor
            // look up views by id in this layout.
            SetContentView(Resource.Layout.activity_quiz_session_result_student);

            // A new bundle carrying the screen title and the filterable flag is passed to
            // base.OnCreate in place of savedInstanceState.
            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.quiz_session_title));
            bundle.PutBoolean(IS_FILTERABLE, true);
            base.OnCreate(bundle);

            // InitWidget must run before InitRequestsAsync, since BeginReciveData and the result
            // handling use rvMain, noDataForm and progressBar.
            InitWidget();
            SetFilterableActivity(this);
            filterWigets = new FilterWigets(this);
            filterWigets.FilterChanged += FilterWigets_FilterChanged;
            InitRequestsAsync();
        }

        private void InitWidget()
        {
            noDataForm = FindViewById<WelnenexTextView>(Resource.Id.formNoData);
            mainForm = FindViewById<ViewGroup>(Resource.Id.formMain);
            progressBar = FindViewById<ProgressBar>(Resource.Id.pb_progressbar);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rvMain);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
        }
        /// <summary>
        /// This is async void, so callers cannot await it. Every exception is caught and dropped
        /// here, so a reload that throws shows nothing to the user.
        /// </summary>
        private async void InitRequestsAsync()
        {
            try
            {
                BeginReciveData();

                // Only the first page is requested: skip starts at 0 and this code never advances
                // it, and take is Config.PageItemsCount.
                int skip = 0;
                int take = Config.PageItemsCount;
                // The quiz id comes from the starting intent's extras. The null-conditional gives
                // null when there is no intent.
                string telvebexQuizId = Intent?.GetStringExtra("TelvebexQuizId");
                // اگر کلاس و دوره انتخاب شده بر روی درخواست ست گردد
                var filterJson = getFilterJson(skip, take, telvebexQuizId);
                string url = ("Api/Student/Quiz/GetQuizResults");
                // The progress-bar and alert flags are false because this method shows its own
                // progress bar and alerts.
                var response = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.PostData, data: filterJson,useBaseAddress:false,showProgressBar:false,showAlert:false);
                if (response.Success)
                {
                    model = JsonConvert.DeserializeObject<OperationResult<List<QuizResultModel>>>(response.Content);
                    // When the server reports failure, its message is shown, or error_on_get_data
                    // if it sent none, and the list stays hidden.
                    if (!model.Success)
                    {
                        if (string.IsNullOrEmpty(model.Message))
                            model.Message = GetString(Resource.String.error_on_get_data);

                        progressBar.Visibility = ViewStates.Gone;
                        Utils.ShowAlert(this, model.Message);
                        return;
                    }
                    else if (model.Data?.Any() != true)
                    {
                        noDataForm.Visibility = ViewStates.Visible;
                        progressBar.Visibility = ViewStates.Gone;
                        return;
                    }
                    InitViews();
                }
                else
                {
                    // A transport failure is reported as must_be_online_error when offline,
                    // otherwise with the response message.
                    progressBar.Visibility = ViewStates.Gone;
                    if (!response.Online)
                        Utils.ShowAlert(this, Resource.String.must_be_online_error);
                    else
                        Utils.ShowAlert(this, response.Message);
                }
            }
            catch { }
        }

        /// <summary>
        /// Resets the screen before each load so a reload after a filter change never shows a stale
        /// list or no-data text. Alpha is set back to 1 so the bar is fully opaque even if it was
        /// left lower.
        /// </summary>
        private void BeginReciveData()
        {
            rvMain.Visibility = ViewStates.Gone;
            noDataForm.Visibility = ViewStates.Gone;
            progressBar.Visibility = ViewStates.Visible;
            progressBar.Alpha = 1;
        }
        #region [ ـ\:MethodsWork:/ـ ]
        /// <summary>
        /// Each successful load creates a new adapter from model.Data, replacing the previous one.
        /// The adapter gets OpenResultAsync to call directly and Adapter_ItemClicked as its click
        /// handler.
        /// </summary>
        private void InitViews()
        {
            Typeface iransans = FontSystem.Get_iran_sans(this);

            var adapter = new QuizResultAdapter(this, model.Data);
            adapter.OpenResultAsync = OpenResultAsync;
            adapter.ItemClicked += Adapter_ItemClicked;
            rvMain.SetAdapter(adapter);
            rvMain.Visibility = ViewStates.Visible;
            // Called with true after data arrives. GotToOffLineMode makes the same call with
            // false.
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        /// <summary>
        /// Returns the joins for the tapped quiz only when there are two or more, for the adapter
        /// to present. It returns null on an error, on an empty list, or when there is exactly one
        /// join. With one join it opens that join's result itself. Example: a reply with 1 item
        /// opens Data[0] and returns null, while a reply with 3 items returns all 3.
        /// </summary>
        private async Task<List<QuizJoinModel>> Adapter_ItemClicked(QuizResultModel p)
        {
            try
            {
                var progress = Helpers.Utils.Alert.ProgressDialog(this);

                // The quiz id and the item's token go in the query string of a GET request.
                string url = $"Api/Student/Quiz/GetQuizJoins?telvebexQuizId={ p.Id}&userToken={p.Token}";
                var response = await Helpers.HttpClientHelper.RequestWebApiAsync(
                    this, url, Models.RequestTypes.GetData, null, null, true, false, false);

                // The dialog is closed as soon as the request completes, before any alert or
                // navigation.
                progress?.Dispose();
                progress = null;
                if (response.Success)
                {
                    var quizJoin = JsonConvert.DeserializeObject<OperationResult<List<QuizJoinModel>>>(response.Content);
                    if (!quizJoin.Success)
                    {
                        if (string.IsNullOrEmpty(quizJoin.Message))
                            quizJoin.Message = GetString(Resource.String.error_on_get_data);

                        Helpers.Utils.ShowAlert(this, quizJoin.Message);
                        return default;
                    }
                    else if (quizJoin.Data?.Any() != true)
                    {
                        Helpers.Utils.ShowAlert(this,"no data");
                        return default;
                    }

                    if (quizJoin.Data.Count == 1)
                    {
                        // The returned task is not awaited here. OpenResultAsync shows its own
                        // progress dialog and alerts.
                        OpenResultAsync(p.Id,quizJoin.Data[0]).GetAwaiter();
                        return default;
                    }
                    return quizJoin.Data;
                }
                else if (!response.Online)
                    Helpers.Utils.ShowAlert(this, Resource.String.must_be_online_error);
                else
                    Helpers.Utils.ShowAlert(this,response.Message);
            }
            catch
            {
                Helpers.Utils.ShowAlert(this, Resource.String.failed_to_get_info_from_server);
            }
            return default;
        }
        /// <summary>
        /// Asks the server for the result link of one join of a quiz, then opens it. Failures are
        /// reported as alerts and never thrown to the caller.
        /// </summary>
        private async Task OpenResultAsync(string quizId, QuizJoinModel joinModel)
        {
            try
            {
                var progress = Helpers.Utils.Alert.ProgressDialog(this);

                // گرفتن لینک نتایج آزمون
                string url = $"Api/Student/Quiz/GetTestResultLink?telvebexQuizId={quizId}&quizJoinId={joinModel.JoinId}";
                var response = await Helpers.HttpClientHelper.RequestWebApiAsync(
                    this, url, Models.RequestTypes.GetData, null, null, true, false, false);

                progress?.Dispose();
                progress = null;
                if (response.Success)
                {
                    var linkModel = JsonConvert.DeserializeObject<OperationResult<MobileBrowserModel>>(response.Content);
                    // A reply that reports success but has a null Data or an empty Url is treated
                    // as a failure. The server message is shown, or error_on_get_data if it sent
                    // none.
                    if (!linkModel.Success || string.IsNullOrEmpty( linkModel.Data?.Url))
                    {
                        if (string.IsNullOrEmpty(linkModel.Message))
                            linkModel.Message = GetString(Resource.String.error_on_get_data);

                        Helpers.Utils.ShowAlert(this, linkModel.Message);
                        return;
                    }
                    OpenUrl(linkModel.Data);
                }
                else if (!response.Online)
                    Helpers.Utils.ShowAlert(this, Resource.String.must_be_online_error);
                else
                    Helpers.Utils.ShowAlert(this, response.Message);
            }
            catch
            {
                Helpers.Utils.ShowAlert(this, Resource.String.failed_to_get_info_from_server);
            }
        }
        /// <summary>
        /// Hands the whole link model to OnlineTrainingActivity as JSON, marked as coming from a
        /// quiz.
        /// </summary>
        public void OpenUrl(MobileBrowserModel data)
        {
            var intent = new Intent(this,typeof(OnlineTrainingActivity));
            intent.PutExtra(OnlineTrainingActivity.IsFromQuizTag, true);
            intent.PutExtra(OnlineTrainingActivity.JsonDataTag, JsonConvert.SerializeObject(data));
            this.StartActivity(intent);
        }


        #endregion


        #endregion

        public override void GotToOffLineMode()
        {
            // Cancels pending requests across the app through BrimevelApp.Instance, not only this
            // screen's request.
            BrimevelApp.Instance.CancelPendingRequests();
            Helpers.Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }

        /// <summary>
        /// Reconnecting reloads with the current filter. BeginReciveData resets the views first.
        /// </summary>
        public override void OnInternetConnected()
            => InitRequestsAsync();

        /// <summary>
        /// Holds the filter state (the two switch flags and the chosen course and class) and the
        /// views that show it. It raises FilterChanged after every change, and the activity's
        /// handler reloads the list.
        /// </summary>
        class FilterWigets
        {
            Activity Activity;

            public event Action FilterChanged;
            ImageView ivClearFilterCourse;
            TextView tvSelectCourse;
            TextView tvSelectClass;
            ImageView ivClearFilterClass;
            SwitchCompat switchCorrect;
            SwitchCompat switchNotCorrect;
            CardView btnSelectClass;
            CardView btnSelectCourse;

            public FilterWigets(Activity activity)
            {
                this.Activity = activity;
                switchCorrect = activity.FindViewById<SwitchCompat>(Resource.Id.switchCorrect);
                // Each switch updates its flag and raises FilterChanged at once. Corrected and
                // NotCorrected are independent, so both can be true together.
                switchCorrect.CheckedChange += (s, e) => { Corrected = switchCorrect.Checked; FilterChanged(); };
                switchNotCorrect = activity.FindViewById<SwitchCompat>(Resource.Id.switchnotCorrect);
                switchNotCorrect.CheckedChange += (s, e) => { NotCorrected = switchNotCorrect.Checked; FilterChanged(); };
                btnSelectCourse = activity.FindViewById<CardView>(Resource.Id.btnSelectCourse);
                btnSelectCourse.Click += (s, e) =>
                {
                    var intent = new Intent(activity, typeof(FilterActivity));
                    // The FILTER_TYPE value tells FilterActivity which kind of list to offer. The
                    // course and class buttons pass different values.
                    intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_TYPE", "F0047A3B-8E82-4012-A7FA-1801D6B7B4C9");
                    intent.PutExtra(FilterActivity.ActivityTitle, activity.GetString(Resource.String.hint_select_course));
                    activity.StartActivityForResult(intent, SelectCourseRequestCode);
                };
                // Both cards use the same child ids, tv2 and tvButtonDelete, so each card's label
                // and clear icon are found inside that card.
                tvSelectCourse = btnSelectCourse.FindViewById<TextView>(Resource.Id.tv2);
                ivClearFilterCourse = btnSelectCourse.FindViewById<ImageView>(Resource.Id.tvButtonDelete);
                ivClearFilterCourse.Click += IvClearFilterCourse_Click;

                btnSelectClass = activity.FindViewById<CardView>(Resource.Id.btnSelectClass);
                btnSelectClass.Click += (s, e) =>
                {
                    var intent = new Intent(activity, typeof(FilterActivity));
                    intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_TYPE", "0D2F3508-B466-4D69-90C4-39620D67EF80");
                    // The chosen course id is sent as FILTER_PARENT. It is null when no course is
                    // selected.
                    intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_PARENT", Course?.Id?.ToString());
                    intent.PutExtra(FilterActivity.ActivityTitle, activity.GetString(Resource.String.hint_select_class));
                    activity.StartActivityForResult(intent, SelectClassRequestCode);
                };
                tvSelectClass = btnSelectClass.FindViewById<TextView>(Resource.Id.tv2);
                ivClearFilterClass = btnSelectClass.FindViewById<ImageView>(Resource.Id.tvButtonDelete);
                ivClearFilterClass.Click += IvClearFilterClass_Click;
            }

            public bool Corrected { get; set; }
            public bool NotCorrected { get; set; }
            #region class
            public FilterModel Class { get; set; }
            private void IvClearFilterClass_Click(object sender, EventArgs e)
            {
                ClearFilterClass();
            }

            /// <summary>
            /// Returns the class selector to its unselected look with the hint text, hides the
            /// clear icon, then raises FilterChanged. Clearing the class does not touch Course.
            /// </summary>
            private void ClearFilterClass()
            {
                tvSelectClass.Background = Activity.GetDrawable(Resource.Drawable.rounded_normal_background);
                tvSelectClass.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorText)));
                tvSelectClass.Text = Activity.GetString(Resource.String.hint_select_class);
                Class = null;
                ivClearFilterClass.Visibility = ViewStates.Gone;
                FilterChanged();
            }

            /// <summary>
            /// Class is assigned before FilterChanged is raised, because the activity's handler
            /// reads Class to decide whether a filter is active and then reloads.
            /// </summary>
            internal void SetClass(FilterModel item)
            {
                tvSelectClass.Background = Activity.GetDrawable(Resource.Drawable.rounded_success_background);
                tvSelectClass.SetTextColor(Color.White);
                tvSelectClass.Text = item.Title;
                ivClearFilterClass.Visibility = ViewStates.Visible;
                Class = item;
                FilterChanged();
            }
            #endregion
            public FilterModel Course { get; set; }

            private void IvClearFilterCourse_Click(object sender, EventArgs e)
            {
                ClearFilterCourse();
            }

            /// <summary>
            /// Returns the course selector to its unselected look and raises FilterChanged. An
            /// already chosen Class is kept.
            /// </summary>
            private void ClearFilterCourse()
            {
                tvSelectCourse.Background = Activity.GetDrawable(Resource.Drawable.rounded_normal_background);
                tvSelectCourse.SetTextColor(new Color(ContextCompat.GetColor(Activity, Resource.Color.colorText)));
                tvSelectCourse.Text = Activity.GetString(Resource.String.hint_select_course);
                Course = null;
                ivClearFilterCourse.Visibility = ViewStates.Gone;
                FilterChanged();
            }

            /// <summary>
            /// Course is assigned before FilterChanged so the reload and the next class picker's
            /// FILTER_PARENT both see the new course.
            /// </summary>
            internal void SetCourse(FilterModel item)
            {
                tvSelectCourse.Background = Activity.GetDrawable(Resource.Drawable.rounded_success_background);
                tvSelectCourse.SetTextColor(Color.White);
                tvSelectCourse.Text = item.Title;
                ivClearFilterCourse.Visibility = ViewStates.Visible;
                Course = item;
                FilterChanged();
            }
        }
    }
}
