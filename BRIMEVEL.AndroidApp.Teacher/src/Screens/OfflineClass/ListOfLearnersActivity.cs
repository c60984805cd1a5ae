/*
 * Lists registered learners, paging them from the Select_TermOfSession_RegisterToClass endpoint
 * ten at a time into a RecyclerView. Filter state is kept in fields: search text, one date, a
 * course and a term. SetDetailsModel copies these into the request model, and changing a filter
 * only updates the fields, so the list reloads only when the search or clear icon is tapped.
 * GetData appends each page to listOfLearners, builds the adapter on the first page and reports
 * inserted ranges on later ones, while isLoading marks that the last page has arrived. Tapping a
 * learner opens LearnerDetailsActivity with that entry as JSON.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Adapters.OfflineClass;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Helpers.Delegates;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using VallaDor.DatePicker;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Brimevel.Model.Education;
using static Android.Views.View;
using static Brimevel.Common.Enums.EntryTermofSessionStatus;
using static Brimevel.Model.Education.EntryTermOfSessionModel;
using Brimevel.Common.Enums;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.OfflineClass
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ListOfLearnersActivity : BaseActivity
    {
        /// <summary>
        /// Tags passed to ShowBottomsheet that tell the shared selection handler whether the picked
        /// item sets the term or the course filter.
        /// </summary>
        const int Term = 101;
        const int Course = 102;

        /// <summary>
        /// Course and term filters; 0 means unset, which SetTitleForFilterItems shows as the
        /// placeholder label.
        /// </summary>
        int CourseID;
        int TermId;
        /// <summary>
        /// Picked date with Persian digits, or null for no date filter.
        /// </summary>
        string selectedDate;

        private CircleImageView civDate;
        private CircleImageView civTerm;
        private CircleImageView civCourse;

        private WelnenexTextView tvDate;
        private WelnenexTextView tvTerm;
        private WelnenexTextView tvCourse;
        private WelnenexTextView tvNoData;
        EditText etSearchBox;
        WelnenexTextView actionBarTitleTextView;
        AndroidX.RecyclerView.Widget.RecyclerView rvLearnerList;
        private ImageView ivSearchView;
        private ImageView ivDelete;

        List<TitleModel> termList = null;
        List<TitleModel> courseList = null;

        /// <summary>
        /// Set to true once a page comes back short or empty, which stops further scroll-triggered
        /// loads; SetDetailsModel resets it for a new query.
        /// </summary>
        bool isLoading = false;
        List<EntryTermOfSessionModel> listOfLearners = null;
        ProgressBar progressBar = null;
        ProgressBar progressBarMore = null;
        /// <summary>
        /// Request body sent by every GetData call; SetDetailsModel rebuilds it, while paging
        /// changes only its Page.
        /// </summary>
        TeacherTermOfSessionRegisterToClassParam model = null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_list_of_learners);
            base.OnCreate(savedInstanceState);

            InitWidget();

            // GetData is async void and not awaited, so OnCreate returns while the first page is
            // loading.
            GetData();
        }

        private void InitView()
        {
            // Each filter list holds a single TitleModel with only a Title set, so each picker
            // offers one entry.
            termList = new List<TitleModel>() { new TitleModel { Title = "term1" } };
            courseList = new List<TitleModel>() { new TitleModel { Title = "course4" } };

            // Called from GetData when the first page of a query arrives, so each fresh query gets
            // a new adapter and its load animation.
            var adapter = new LearnerListAdapter(this, listOfLearners);
            adapter.ItemClick += Adapter_ItemClick;
            adapter.OnScrollEnded += Adapter_OnScrollEnded;
            var layoutAnimation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_loading_animation);
            rvLearnerList.LayoutAnimation = new LayoutAnimationController(layoutAnimation);
            // 1 is LinearLayoutManager's vertical orientation, and false keeps the normal,
            // unreversed order.
            var _layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(this, 1, false);
            rvLearnerList.SetLayoutManager(_layoutManager);
            rvLearnerList.HasFixedSize = true;
            rvLearnerList.SetAdapter(adapter);
        }

        private void InitWidget()
        {
            // Created once here; later queries clear and refill this same list instead of
            // replacing it.
            listOfLearners = new List<EntryTermOfSessionModel>();

            rvLearnerList = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.rvLearnerList);

            tvDate = FindViewById<WelnenexTextView>(Resource.Id.tvDate);
            civDate = FindViewById<CircleImageView>(Resource.Id.civDate);
            civDate.Click += CivDate_Click;

            tvTerm = FindViewById<WelnenexTextView>(Resource.Id.tvTerm);
            civTerm = FindViewById<CircleImageView>(Resource.Id.civTerm);
            civTerm.Click += CivTerm_Click;

            tvCourse = FindViewById<WelnenexTextView>(Resource.Id.tvCourse);
            civCourse = FindViewById<CircleImageView>(Resource.Id.civCourse);
            civCourse.Click += CivCourse_Click;

            tvNoData = FindViewById<WelnenexTextView>(Resource.Id.tvNoData);

            etSearchBox = FindViewById<EditText>(Resource.Id.etSearchBox);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressBarMore = FindViewById<ProgressBar>(Resource.Id.progressBarMore);

            ivSearchView = FindViewById<ImageView>(Resource.Id.ivSearchView);
            ivSearchView.Click += IvSearchView_Click;

            ivDelete = FindViewById<ImageView>(Resource.Id.ivDelete);
            ivDelete.Click += IvDelete_Click;

            actionBarTitleTextView = FindViewById<WelnenexTextView>(Resource.Id.actionBarTitleTextView);
            actionBarTitleTextView.Text = GetString(Resource.String.learner_list);

            // The first request model is built here, before the GetData call in OnCreate needs it.
            SetDetailsModel();
        }

        private void SetDetailsModel()
        {
            isLoading = false;
            // Page restarts at 1 with ten rows per page. With no date chosen, FromDate and ToDate
            // fall back to fixed wide bounds, while a picked date is used for both, limiting
            // results to that one day.
            model = new TeacherTermOfSessionRegisterToClassParam()
            {
                Page = 1,
                PerPage = 10,
                Search = (etSearchBox.Text ?? "").Trim(),
                FromDate = (selectedDate ?? "1371/01/01").Trim(),
                ToDate = (selectedDate ?? "1410/12/30").Trim(),
                CourseID = CourseID,
                TermOfID = TermId
            };

            // Labels of unset filters are restored to placeholders; set filters keep the titles
            // chosen for them.
            SetTitleForFilterItems();
        }

        private void SetTitleForFilterItems()
        {
            if (selectedDate == null)
                tvDate.Text = GetString(Resource.String.date);

            if (CourseID == 0)
                tvCourse.Text = GetString(Resource.String.course);

            if (TermId == 0)
                tvTerm.Text = GetString(Resource.String.term_title);
        }

        private void Adapter_OnScrollEnded()
        {
            if (!isLoading)
            {
                // The next page number comes from how many rows are already loaded: 20 rows at 10
                // per page gives 20 / 10 = 2, and then 3 after the increment below.
                model.Page = (listOfLearners?.Count ?? 0) / model.PerPage;
                model.Page = model.Page + 1;
                // The bottom progress bar stays up until GetData hides it, on an empty page or
                // when rows are appended.
                progressBarMore.Visibility = ViewStates.Visible;
                GetData();
            }
        }

        private void ShowBottomsheet(List<TitleModel> list, string title, int type)
        {
            var dialog = new MyBottomSheetDialog(this);

            var actionButtons = new List<MyBottomSheetActionButton>();

            // With a null or empty list no dialog is shown at all.
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    int icon = Resource.Drawable.ic_up_circle;
                    actionButtons.Add(new MyBottomSheetActionButton()
                    {
                        Title = item.Title.ToPersianNumber(),
                        IconResourceID = icon,
                        Action = () =>
                        {
                            // Selecting an item only records the filter and its label; the list is
                            // not reloaded until the search icon is tapped.
                            if (type == Term)
                            {
                                tvTerm.Text = item.Title.ToPersianNumber();
                                TermId = (int)item.ID;
                            }
                            else if (type == Course)
                            {
                                tvCourse.Text = item.Title.ToPersianNumber();
                                CourseID = (int)item.ID;
                            }


                            return true;
                        }
                    });
                }
                dialog.Show(title, actionButtons);
            }
        }

        private void IvDelete_Click(object sender, EventArgs e)
        {
            // Clears every filter, then rebuilds the model so the reload starts again from page 1
            // with no filters.
            etSearchBox.Text = "";
            selectedDate = null;
            CourseID = 0;
            TermId = 0;
            progressBar.Visibility = ViewStates.Visible;
            listOfLearners.Clear();
            SetDetailsModel();
            GetData();
            // The clear icon stays hidden until the next search shows it again.
            ivDelete.Visibility = ViewStates.Gone;
        }

        private void IvSearchView_Click(object sender, EventArgs e)
        {
            progressBar.Visibility = ViewStates.Visible;
            listOfLearners.Clear();
            // The adapter is notified of the emptied list before the reload so stale rows
            // disappear at once.
            rvLearnerList.GetAdapter()?.NotifyDataSetChanged();
            // Rebuilding the model picks up the current search text and the date, course and term
            // fields, and restarts at page 1.
            SetDetailsModel();
            GetData();
            ivDelete.Visibility = ViewStates.Visible;
        }

        private void CivCourse_Click(object sender, EventArgs e)
        {
            ShowBottomsheet(courseList, GetString(Resource.String.course), Course);
        }

        private void CivTerm_Click(object sender, EventArgs e)
        {
            ShowBottomsheet(termList, GetString(Resource.String.term_title), Term);
        }

        private void CivDate_Click(object sender, EventArgs e)
        {
            var datePicker = new PersianDatePicker();
            datePicker.Font = FontSystem.Get_iran_sans(this);

            // The picker's starting date is read from the date label with its digits converted to
            // English; before any pick, that label holds the placeholder text.
            string today = tvDate.Text.ToEnglishNumber();
            datePicker.TodayPersianDate = today;
            datePicker.OnDateSelected += (date) =>
            {
                // The date is only stored and shown here; it is applied to the request on the next
                // search.
                selectedDate = date.ToPersianNumber();
                tvDate.Text = selectedDate;
            };
            datePicker.ShowDialog(this);
        }

        private void Adapter_ItemClick(EntryTermOfSessionModel model)
        {
            var intent = new Intent(this, typeof(LearnerDetailsActivity));
            // Passed as JSON under "model", the key LearnerDetailsActivity reads in OnCreate.
            var json = JsonConvert.SerializeObject(model);
            intent.PutExtra("model", json);
            StartActivity(intent);
        }

        public async void GetData()
        {
            try
            {
                var client = await
                            HttpClientHelper.RequestWebApiAsync("Api/Teacher/Select_TermOfSession_RegisterToClass", RequestTypes.SendDataByDynamic, model,
                            null, true, false, false);
                // A failed request returns silently, leaving any visible progress bar as it is.
                if (!client.Success)
                {
                    return;
                }
                var output = Newtonsoft.Json.JsonConvert.DeserializeObject<TermOfSessionOperationResult<List<EntryTermOfSessionModel>>>(client.Content);
                if (!output.Success)
                {
                    Utils.ToastShow(this, output.Message);
                    return;
                }
                // An empty page marks the end of the list, and the no-data message replaces the
                // spinner only if nothing was loaded at all.
                if ((output.Items?.Count ?? 0) == 0)
                {
                    isLoading = true;
                    progressBarMore.Visibility = ViewStates.Gone;
                    if (listOfLearners.Count == 0)
                        Utils.ShowHideViewWithAnimation(tvNoData, progressBar, true, false);
                    return;
                }
                // A page shorter than PerPage is also the last one, for example 7 rows at 10 per
                // page.
                if (output.Items.Count < model.PerPage)
                {
                    isLoading = true;
                }
                listOfLearners.AddRange(output.Items);
                // Makes the no-data message transparent without changing its visibility.
                tvNoData.Alpha = 0;
                if (output.Items.Any())
                {
                    // More than one page of rows means this was an appended page: with 10 rows
                    // already shown and 7 new ones the count is 17, so 7 rows starting at position
                    // 10 are reported as inserted.
                    if (listOfLearners.Count > model.PerPage)
                    {
                        progressBarMore.Visibility = ViewStates.Gone;
                        Utils.ShowHideViewWithAnimation(rvLearnerList, progressBar, true, false);
                        // The layout animation is cleared so appended rows do not replay the
                        // loading animation.
                        rvLearnerList.LayoutAnimation = null;
                        (rvLearnerList.GetAdapter() as LearnerListAdapter).NotifyItemRangeInserted(listOfLearners.Count - output.Items.Count, output.Items.Count);
                    }
                    else
                    {
                        // A first page of at most PerPage rows builds the adapter through InitView
                        // instead.
                        InitView();
                        Utils.ShowHideViewWithAnimation(rvLearnerList, progressBar, true, false);
                    }
                }
                else
                {
                    if (listOfLearners.Count == 0)
                    {
                        Utils.ShowHideViewWithAnimation(tvNoData, progressBar, true, false);
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions are only logged, and no message is shown to the user.
                ErrorManager.AddLog(exp);
            }
        }

        /// <summary>
        /// Base-class hooks overridden with empty bodies, so nothing happens here when they are
        /// invoked.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        public override void TestIsOnline()
        {
        }
    }
}
