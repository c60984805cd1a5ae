/*
 * Shows the student's session quizzes in a vertical list, filtered by an optional course and
 * class, and opens a chosen quiz in OnlineTrainingActivity. OnCreate builds the views, wires a
 * FilterWigets helper and starts the first load. Each later course or class change flows from the
 * FilterWigets event through FilterChanged back into InitRequestsAsync, which puts both ids into
 * the query string. Selections come back from FilterActivity through OnActivityResult, told apart
 * by the two request codes. Tapping a quiz asks the server for a participation URL, then either
 * opens it or shows an error and restores the list.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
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

namespace BRIMEVEL.AndroidApp.Student.Screens.Quiz
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
         Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    class QuizSessionActivity : BaseActivity, IFilterableActivity
    {
        RecyclerView rvMain;
        /// <summary>
        /// Last parsed list response; InitViews reads model.Data, so it is only called after this
        /// is set with at least one item.
        /// </summary>
        OperationResult<List<SessionQuizModel>> model;

        ProgressBar progressBar;
        View mainForm;
        /// <summary>
        /// Layout used for the filter bar this screen exposes through IFilterableActivity.
        /// </summary>
        public int FilterLayoutId => Resource.Layout.Layout_Filter_CourseClass;
        WelnenexTextView noDataForm;
        /// <summary>
        /// Request codes shared by FilterWigets, which starts FilterActivity with them, and
        /// OnActivityResult, which routes the reply; the two must differ or a class reply would be
        /// taken for a course.
        /// </summary>
        const int SelectCourseRequestCode = 33;
        const int SelectClassRequestCode = 44;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The content view is set before base.OnCreate. The base receives a fresh bundle
            // holding the title and the filterable flag, not savedInstanceState.
            SetContentView(Resource.Layout.activity_quiz_session);
            Bundle bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.SessionQuiz));
            bundle.PutBoolean(IS_FILTERABLE, true);

            base.OnCreate(bundle);
            InitWidget();

            SetFilterableActivity(this);

            // FilterWigets looks its buttons up on this activity, so it is built only after
            // SetContentView and base setup; its event is hooked before any selection can fire it.
            filterWigets = new FilterWigets(this);
            filterWigets.FilterChanged += FilterWigets_FilterChanged;

            // On the first load no course or class is chosen, so both ids go out empty.
            InitRequestsAsync();
        }
        private void FilterWigets_FilterChanged()
        {
            FilterChanged();
        }

        /// <summary>
        /// This marks a filter as active when either a course or a class is chosen, then reloads
        /// the list with the chosen course and class ids.
        /// </summary>
        protected override void FilterChanged(bool hasFilter = false)
        {
            // Either selection alone counts as a filter. For example, with Course null and Class
            // set, the first check leaves hasFilter false and the second sets it true.
            if (hasFilter == false)
            {
                if (filterWigets.Course != null)
                    hasFilter = true;
            }
            if (hasFilter == false)
            {
                if (filterWigets.Class != null)
                    hasFilter = true;
            }

            base.FilterChanged(hasFilter);
            // Reloads with whatever course and class are chosen now, including none after both are
            // cleared.
            InitRequestsAsync();
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled picker leaves the current filter untouched.
            if (resultCode != Android.App.Result.Ok)
                return;

            if (requestCode == SelectCourseRequestCode)
            {
                //id,title
                var json = data.GetStringExtra("SelectedId");
                // SetCourse updates the course chip and raises FilterChanged, so each accepted
                // selection causes exactly one reload.
                var selectedItem = JsonConvert.DeserializeObject<FilterModel>(json);
                filterWigets.SetCourse(selectedItem);
            }
            else if (requestCode == SelectClassRequestCode)
            {
                //id,title
                var json = data.GetStringExtra("SelectedId");
                var selectedItem = JsonConvert.DeserializeObject<FilterModel>(json);
                // Same path as the course branch, through SetClass.
                filterWigets.SetClass(selectedItem);
            }
        }
        void InitWidget()
        {
            noDataForm = FindViewById<WelnenexTextView>(Resource.Id.form_noData);
            mainForm = FindViewById<ViewGroup>(Resource.Id.form_main);
            progressBar = FindViewById<ProgressBar>(Resource.Id.pbar_load);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rv_main);
            // Vertical and not reversed, so items appear top to bottom in server order.
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
        }

        async void InitRequestsAsync()
        {
            try
            {
                // Missing ids become empty values. With no class and a course of Id 5, the query
                // ends "classId=&courseId=5".
                var result = await HttpClientHelper.RequestWebApiAsync(this,
                    $"Api/Student/Quiz/GetSessionQuizList?classId={filterWigets?.Class?.Id}&courseId={filterWigets?.Course?.Id}",
                      RequestTypes.GetData,
                    header: Header);

                if (!result.Online)
                {
                    // Returns with the spinner still showing; OnInternetConnected later repeats
                    // this load.
                    OnNoInternetConnected();
                    return;
                }

                progressBar.Visibility = ViewStates.Gone;

                model = JsonConvert.DeserializeObject<OperationResult<List<SessionQuizModel>>>(result.Content);
                // A response that parses to null is treated as a server problem and offered a
                // retry.
                if (model == null)
                {
                    Utils.ShowAlert(this, Resource.String.ProblemInServer, InteractiveAlertStyle.Error, () =>
                    {
                        // The retry first puts the screen back into its loading state, then
                        // repeats the whole request.
                        BeginReciveData();
                        InitRequestsAsync();
                    });
                }
                else
                {
                    if (model.Data?.Count > 0)
                    {
                        InitViews();
                    }
                    else
                    {
                        // A null Data list and an empty one both end here.
                        mainForm.Visibility = ViewStates.Gone;
                        noDataForm.Visibility = ViewStates.Visible;
                    }
                }
            }
            catch
            {
                // Any exception from the request or the parsing lands here, with the same retry as
                // a server problem.
                Utils.ShowAlert(this, Resource.String.ProblemInConnecting, InteractiveAlertStyle.Error, () =>
                {
                    BeginReciveData();
                    InitRequestsAsync();
                });
            }
        }
        /// <summary>
        /// Loading state: hides the list and the no-data text and shows the spinner fully opaque.
        /// </summary>
        void BeginReciveData()
        {
            rvMain.Visibility = ViewStates.Gone;
            noDataForm.Visibility = ViewStates.Gone;

            progressBar.Visibility = ViewStates.Visible;
            progressBar.Alpha = 1;
        }
        FilterWigets filterWigets;
        /// <summary>
        /// Holds the chosen course and class, drives the two selector cards, and raises
        /// FilterChanged after every set or clear.
        /// </summary>
        class FilterWigets
        {
            public event Action FilterChanged;
            Android.App.Activity Activity;

            public FilterWigets(Activity activity)
            {
                Activity = activity;
                btnSelectCourse = activity.FindViewById<CardView>(Resource.Id.btnSelectCourse);
                btnSelectCourse.Click += (s, e) =>
                {
                    var intent = new Intent(activity, typeof(FilterActivity));
                    // FilterActivity is told which list to show through the FILTER_TYPE extra and
                    // gets a title for its screen.
                    intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_TYPE", "F0047A3B-8E82-4012-A7FA-1801D6B7B4C9");
                    intent.PutExtra("ActivityTitle", activity.GetString(Resource.String.Course));
                    activity.StartActivityForResult(intent, SelectCourseRequestCode);
                };
                tvSelectCourse = btnSelectCourse.FindViewById<TextView>(Resource.Id.tvTitle);
                ivClearFilterCourse = btnSelectCourse.FindViewById<ImageView>(Resource.Id.ivClearFilter);
                ivClearFilterCourse.Click += IvClearFilterCourse_Click;

                btnSelectClass = activity.FindViewById<CardView>(Resource.Id.btnSelectClass);
                btnSelectClass.Click += (s, e) =>
                {
                    var intent = new Intent(activity, typeof(FilterActivity));
                    intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_TYPE", "0D2F3508-B466-4D69-90C4-39620D67EF80");
                    // The class picker receives the current course id as its parent, or null when
                    // no course is chosen.
                    intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_PARENT", Course?.Id?.ToString());
                    intent.PutExtra("ActivityTitle", activity.GetString(Resource.String.Class));
                    activity.StartActivityForResult(intent, SelectClassRequestCode);
                };
                tvSelectClass = btnSelectClass.FindViewById<TextView>(Resource.Id.tvTitle);
                ivClearFilterClass = btnSelectClass.FindViewById<ImageView>(Resource.Id.ivClearFilter);
                ivClearFilterClass.Click += IvClearFilterClass_Click;

            }
            /// <summary>
            /// Null means no class filter; InitRequestsAsync then sends an empty classId.
            /// </summary>
            public FilterModel Class { get; set; }
            private void IvClearFilterClass_Click(object sender, EventArgs e)
            {
                ClearFilterClass();
            }

            void ClearFilterClass()
            {
                // Clearing restores the default background, color and label, hides the clear icon
                // and raises the event, which reloads the list.
                tvSelectClass.Background = Activity.GetDrawable(Resource.Drawable.layout_label_undersand);
                tvSelectClass.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.Primary)));
                tvSelectClass.Text = Activity.GetString(Resource.String.Class);
                Class = null;
                ivClearFilterClass.Visibility = ViewStates.Gone;
                FilterChanged();
            }

            internal void SetClass(FilterModel item)
            {
                // Selecting shows the item's title in white on the highlighted background and
                // reveals the clear icon.
                tvSelectClass.Background = Activity.GetDrawable(Resource.Drawable.layout_label_hard_blue);
                tvSelectClass.SetTextColor(Android.Graphics.Color.White);
                tvSelectClass.Text = item.Title;
                ivClearFilterClass.Visibility = ViewStates.Visible;
                Class = item;
                FilterChanged();
            }
            /// <summary>
            /// Null means no course filter. Choosing or clearing a course does not change the class
            /// selection.
            /// </summary>
            public FilterModel Course { get; set; }
            private void IvClearFilterCourse_Click(object sender, EventArgs e)
            {
                ClearFilterCourse();
            }

            void ClearFilterCourse()
            {
                tvSelectCourse.Background = Activity.GetDrawable(Resource.Drawable.layout_label_undersand);
                tvSelectCourse.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(Activity, Resource.Color.Primary)));
                tvSelectCourse.Text = Activity.GetString(Resource.String.Course);
                Course = null;
                ivClearFilterCourse.Visibility = ViewStates.Gone;

                FilterChanged();
            }

            internal void SetCourse(FilterModel item)
            {
                tvSelectCourse.Background = Activity.GetDrawable(Resource.Drawable.layout_label_hard_blue);
                tvSelectCourse.SetTextColor(Android.Graphics.Color.White);
                tvSelectCourse.Text = item.Title;
                ivClearFilterCourse.Visibility = ViewStates.Visible;
                Course = item;

                FilterChanged();
            }

            ImageView ivClearFilterCourse;
            TextView tvSelectCourse;
            TextView tvSelectClass;
            ImageView ivClearFilterClass;

            private CardView btnSelectClass;
            private CardView btnSelectCourse;
        }

        /// <summary>
        /// Builds a new adapter on each successful load, replacing any earlier one along with its
        /// click subscription.
        /// </summary>
        void InitViews()
        {
            var typeface = FontSystem.Get_iran_sans(this);
            var mAdapter = new SessionQuizAdapter(this, model.Data);
            mAdapter.ItemClicked += Adapter_ItemClicked;

            rvMain.SetAdapter(mAdapter);
            rvMain.Visibility = ViewStates.Visible;
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        async void Adapter_ItemClicked(SessionQuizModel p)
        {
            BeginReciveData();
            try
            {
                // The activityName parameter names this screen. Unlike the list request, no header
                // argument is passed here.
                var result = await HttpClientHelper.RequestWebApiAsync(this,
                    $"Api/Student/Quiz/GetParticipateUrl?telvebexQuizId={p.Id}&entryId={p.EntryId}&quizType={p.QuizType}&activityName=QuizSessionActivity",
                      RequestTypes.GetData);

                if (result.Success)
                {
                    var opResult = JsonConvert.DeserializeObject<OperationResult<MobileBrowserModel>>(result.Content);
                    // A failed result or a missing or empty URL both count as failure.
                    if (!opResult.Success || string.IsNullOrEmpty(opResult.Data?.Url))
                    {
                        // Falls back to the generic server-problem text when the server gives no
                        // message.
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

            // Runs after every outcome, exceptions included, so the list comes back behind any
            // alert.
            rvMain.Visibility = ViewStates.Visible;
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }
        /// <summary>
        /// The browser model travels to OnlineTrainingActivity as a JSON string, flagged as coming
        /// from a quiz.
        /// </summary>
        void OpenUrl(MobileBrowserModel data)
        {
            var intent = new Intent(this, typeof(OnlineTrainingActivity));
            intent.PutExtra("IsFromQuizTag", true);
            intent.PutExtra("JsonDataTag", JsonConvert.SerializeObject(data));
            StartActivity(intent);
        }
        public override void GotToOffLineMode()
        {
            // Pending requests are cancelled and the main form is passed to the same animation
            // helper with false instead of true.
            BrimevelApp.Instance.CancelPendingRequests();

            Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }

        /// <summary>
        /// Reconnecting repeats the list request with the current filter.
        /// </summary>
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
    }
}
