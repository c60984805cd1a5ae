/*
 * Loads the teachers or employees of a term that a survey asks about and opens SurveyActivity for
 * the one the user taps. The Intent extras are read in OnCreate, and the list is requested from
 * OnResume and again when the connection returns. Each successful load builds a new adapter, which
 * reopens clicks through the shared canClickOnUser flag. Going offline cancels pending requests.
 * Skip is offered only when the caller passes CAN_SKIP, and it goes straight to the workbook.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using TimePickerDialog = Android.App.TimePickerDialog;
using Android.Views.Animations;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class SelectUserForSurveyActivity : BaseActivity
    {
        ProgressBar progressBar;
        RecyclerView rv;

        bool canClickOnUser = true;



        /// <summary>
        /// The key strings are built from a type's full name, so callers must use these fields
        /// rather than literal strings.
        /// </summary>
        public static string SURVEY_TYPE = typeof(SelectUserForSurveyActivity).FullName + ".SURVEY_TYPE";
        public static string TERM_TITLE = typeof(SelectUserForSurveyActivity).FullName + ".TERM_TITLE";
        public static string TERM_ID = typeof(SelectUserForSurveyActivity).FullName + ".TERM_ID";
        public static string CAN_SKIP = typeof(SelectUserForSurveyActivity).FullName + ".CAN_SKIP";
        public static string CLASS_ID = typeof(SelectUserForSurveyActivity).FullName + ".CLASS_ID";
        /// <summary>
        /// These two keys take SurveyActivity's name as their prefix, not this class's name.
        /// </summary>
        public static string CLASS_TITLE = typeof(SurveyActivity).FullName + ".CLASS_TITLE";
        public static string SESSION_TITLE = typeof(SurveyActivity).FullName + ".SESSION_TITLE";


        public const int EmployeeMenuId = Resource.Id.imgEmployee;
        public const int TeacherMenuId = Resource.Id.imgEducation;

        string classTitle;
        string sessionTitle;
        long classId;
        bool canSkip;
        List<UsersForSurveyModel> model;
        int termId;
        int surveyType;

        /// <summary>
        /// Lists the term's teachers (or employees) the survey asks about; skip opens the workbook
        /// when the survey may be skipped.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_select_user_for_survey);

            // The defaults are 0, false and null. With a termId of 0, OnResume never requests the
            // list.
            surveyType = Intent.GetIntExtra(SURVEY_TYPE, 0);
            termId = Intent.GetIntExtra(TERM_ID, 0);
            canSkip = Intent.GetBooleanExtra(CAN_SKIP, false);
            classId = Intent.GetLongExtra(CLASS_ID, 0);
            classTitle = Intent.GetStringExtra(CLASS_TITLE);
            sessionTitle = Intent.GetStringExtra(SESSION_TITLE);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, Intent.GetStringExtra(TERM_TITLE));
            base.OnCreate(bundle);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            var btnSkip = FindViewById<Button>(Resource.Id.btnSkip);
            btnSkip.Visibility = canSkip ? ViewStates.Visible : ViewStates.Gone;
            btnSkip.Click += BtnSkip_Click;
            // The list loads in OnResume, and again each time the screen comes back.
        }

        private void BtnSkip_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(WorkBookActivity))
                .PutExtra(WorkBookActivity.CLASS_ID, classId)
                .PutExtra(WorkBookActivity.TITLE, classTitle)
                .PutExtra(WorkBookActivity.SESSION_TITLE, sessionTitle)
                .PutExtra(WorkBookActivity.SURVEY_SKIPPED, true);
            StartActivity(intent);
            // The screen finishes, so going back from the workbook does not return to this list.
            Finish();
        }

        private async void InitRequestsAsync(int termId)
        {


            try
            {
                Models.Result result;



                // Any surveyType other than FILLING_TEACHER_SURVEY, including the default 0,
                // requests the employee list. The chosen action name and termId fill the
                // AppConstant format.
                result = await HttpClientHelper.RequestWebApiAsync(this, string.Format(AppConstant.GetTeacherOrEmployeeList, surveyType == CourseEntryStatusConstants.FILLING_TEACHER_SURVEY ? "GetTeacherList" : "GetEmployeeList", termId), RequestTypes.GetData);

                if (result.Success)
                {
                    model = JsonConvert.DeserializeObject<List<UsersForSurveyModel>>(result.Content);
                    // For a null or empty list InitView is not called, so the progress bar stays
                    // and clicks stay blocked from OnResume.
                    if (model != null && model.Count > 0)
                    {
                        InitView();
                    }
                }
                else
                {
                    Utils.ToastShow(this, result.Message, false);
                    Finish();
                }
            }
            catch (Exception ex)
            {
                Utils.ToastShow(this, GetString(Resource.String.an_unknown_error_occurred_please_report_to_system_administrator), false);
                // Unlike a failed response, an exception leaves the screen open.
                ErrorManager.AddLog(ex);
            }
        }

        private void InitView()
        {
            rv = FindViewById<RecyclerView>(Resource.Id.rv);
            rv.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rv.HasFixedSize = true;
            // Each load creates a new adapter with its own click handler, so handlers do not pile
            // up across reloads.
            var adapter = new SelectUserForSurveyAdapter(this, model, Resource.Layout.item_user_for_survey);
            Android.Views.Animations.Animation animation;
            // In RTL layouts the items animate in from the left, otherwise from the right.
            if (PreferencesManager.IsRtl)
            {
                animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_animation_from_left);
            }
            else
            {
                animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_animation_from_right);
            }

            rv.LayoutAnimation = new LayoutAnimationController(animation);
            rv.SetAdapter(adapter);
            canClickOnUser = true;
            adapter.OnUserClick += (s, e) =>
            {
                if (!canClickOnUser) return;
                Intent intent = new Intent(this, typeof(SurveyActivity));
                intent.PutExtra(SurveyActivity.SURVEY_TYPE, surveyType);
                intent.PutExtra(SurveyActivity.TERM_ID, e.TermId);
                // Null EntryId or EmployeeId is sent as 0, so SurveyActivity always finds a value.
                intent.PutExtra(SurveyActivity.ENTRY_ID, e.EntryId ?? 0);
                intent.PutExtra(SurveyActivity.EMPLOYEE_ID, e.EmployeeId ?? 0);
                intent.PutExtra(SurveyActivity.FULL_NAME, e.FullName);
                intent.PutExtra(SurveyActivity.PICTURE, e.Picture);
                intent.PutExtra(SurveyActivity.CAN_SKIP, canSkip);
                intent.PutExtra(SurveyActivity.CLASS_ID, classId);
                intent.PutExtra(SurveyActivity.CLASS_TITLE, classTitle);
                intent.PutExtra(SurveyActivity.SESSION_TITLE, sessionTitle);
                // ClearTop combined with NewTask means an existing SurveyActivity in the task is
                // reused or cleared rather than stacked again.
                intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(intent);
            };
            Utils.ShowHideViewWithAnimation(rv, progressBar, true);
        }

        public override void GotToOffLineMode()
        {
            // Cancels in-flight requests before showing the offline state, passing false where a
            // successful load passes true.
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(rv, progressBar, false);
        }

        public override void OnInternetConnected()
        {
            // Unlike OnResume, this reloads without checking termId and leaves canClickOnUser as
            // it is.
            InitRequestsAsync(termId);
        }

        /// <summary>
        /// Clicks are blocked until InitView rebuilds the adapter and sets canClickOnUser back to
        /// true, so a stale list cannot open a survey.
        /// </summary>
        protected override void OnResume()
        {
            // Blocking clicks is done before the request starts, so taps during the reload are
            // ignored.
            if (termId != 0)
            {
                canClickOnUser = false;
                InitRequestsAsync(termId);
            }

            base.OnResume();
        }
    }

}
