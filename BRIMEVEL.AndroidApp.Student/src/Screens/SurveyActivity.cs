/*
 * Runs a survey screen that shows one question at a time. Once a connection is available, it loads
 * the survey into surveyModel, then builds the header, the answer buttons and the navigation. The
 * index field selects the question on screen. ShowQuestionDetails redraws the answers and the page
 * indicators for it, while the answer, next and previous handlers move or read that index.
 * Submitting is refused until every question has a selected answer; SaveChangesAsync then posts
 * only the selected answer ids with the survey's term, entry, employee and survey type. Both the
 * skip button and the success alert can hand off to WorkBookActivity with the class id and titles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Internal;
using Google.Android.Material.ProgressIndicator;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using Refractored.Controls;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using SupportToolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar",
        Exported = true)]
    public partial class SurveyActivity : BaseActivity
    {
        public const int MenuId = Resource.Id.action_settings;
        public const int SurveyMainMenuId = Resource.Id.sliding_Item_Qa;

        #region Constant

        /// <summary>
        /// Also used as the fragment tag of the description dialog, so BtnDesc_Click can find a
        /// dialog already showing and replace it.
        /// </summary>
        private string TAG = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity";
        /// <summary>
        /// Keys for the intent extras this screen reads and writes. Each value is the class's full
        /// name plus a suffix, which keeps them distinct from other screens' extra keys.
        /// </summary>
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.SESSION_ID";
        public static string CLASS_TITLE = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.CLASS_TITLE";
        public static string SESSION_TITLE = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.SESSION_TITLE";
        public static string SURVEY_TYPE = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.SURVEYTYPE";
        public static string TERM_ID = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.TERM_ID";
        public static string TERM_TITLE = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.TERM_TITLE";
        public static string EMPLOYEE_ID = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.EMPLOYEE_ID";
        public static string ENTRY_ID = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.ENTRY_ID";
        public static string FULL_NAME = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.FULL_NAME";
        public static string PICTURE = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.PICTURE";
        public static string OPENWORKBOOKAFTER = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.OPENWORKBOOKAFTER";
        public static string ISFORCE = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.ISFORCE";
        public static string CAN_SKIP = "BRIMEVEL.AndroidApp.Student.Screens.SurveyActivity.CAN_SKIP";
        
        #endregion

        #region Variable

        /// <summary>
        /// The loaded survey. Its Questions list holds the user's choices in SelectedAnswerId until
        /// submission.
        /// </summary>
        private SurveyWorkBookModel surveyModel;
        /// <summary>
        /// Position in surveyModel.Questions of the question on screen. It starts at 0, is changed
        /// only by the next and previous handlers, and is read by Set_btnAnswer_Attributes and the
        /// page indicators.
        /// </summary>
        private int index = 0;
        private ImageView btnNext;
        private ProgressBar progressBar;
        private View mainForm;

        string classTitle;
        string sessionTitle;
        /// <summary>
        /// When true, destroying this screen also finishes every activity beneath it in the task.
        /// </summary>
        private bool IsForce;
        long classId;
        int surveyType;
        int termId;
        long entryId;
        long employeeId;
        byte[] pic;
        string fullName;
        /// <summary>
        /// When true, confirming the success alert after submission opens WorkBookActivity before
        /// this screen finishes.
        /// </summary>
        bool openWorkBook = false;
        /// <summary>
        /// Controls whether the skip button is shown.
        /// </summary>
        private bool canSkip;
        /// <summary>
        /// Set only after a successful load has built the view, so that reconnecting does not
        /// reload or attach handlers a second time.
        /// </summary>
        private bool widgetsInitialized;
        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // FinishAffinity closes this activity and all activities below it in the same task, so
            // the user cannot go back past a forced survey.
            if (IsForce)
            {
                FinishAffinity();
            }
        }

        /// <summary>
        /// Loads the survey and builds the screen only on success. On failure, the error alert's
        /// retry action runs this whole method again, so the user can retry any number of times
        /// until a load succeeds.
        /// </summary>
        private async void InitRequestsAsync()
        {

            var result = await GetSurveyDataRequest();

            if (result.Success)
            {
                InitView();
                InitWidgets();
                widgetsInitialized = true;
            }
            else
            {
                var sweetAlert = Utils.Alert.ShowAlert(this,
                    "",
                    result.Message,
                    InteractiveAlertStyle.Error,
                    functionalityText: GetString(Resource.String.BtnTryAgain),
                    action: () =>
                    {
                        InitRequestsAsync();
                        return true;
                    });
            }
        }

        /// <summary>
        /// Fills the header from surveyModel. The description row is hidden when there is no
        /// description. Otherwise both the description button and the title text open the full
        /// description dialog.
        /// </summary>
        private void InitView()
        {
            var descLayout = FindViewById<RelativeLayout>(Resource.Id.layoutDesc);
            if (string.IsNullOrEmpty(surveyModel?.Description))
            {
                descLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                descLayout.Visibility = ViewStates.Visible;
                var tvDesc = FindViewById<Button>(Resource.Id.tvDesc);
                var font = FontSystem.Get_iran_sans(this);
                tvDesc.Typeface = font;
                tvDesc.Click += BtnDesc_Click;
                var tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
                tvTitle.Typeface = font;
                tvTitle.Text = surveyModel.Description;
                tvTitle.Click += BtnDesc_Click;
            }
            var teacherName = FindViewById<WelnenexTextView>(Resource.Id.tvTeacherName);
            teacherName.Text = surveyModel.UserName;
            var profileImg = FindViewById<_BaseCircleImageView>(Resource.Id.imgTeacher);
            // The picture is converted only when it is present and longer than 25; shorter values
            // leave the image view with whatever it already shows.
            if (surveyModel.UserPic != null && surveyModel.UserPic.Length > 25)
            {
                var bitmap = surveyModel.UserPic.ToBitmap();
                profileImg.SetImageBitmap(bitmap);
            }
        }

        /// <summary>
        /// A new description dialog is shown each time. Any dialog already registered under TAG is
        /// removed in the same transaction, so at most one stays open.
        /// </summary>
        private void BtnDesc_Click(object sender, EventArgs e)
        {
            var trans = SupportFragmentManager.BeginTransaction();
            var fragmentDesc = SupportFragmentManager.FindFragmentByTag(TAG);
            if (fragmentDesc != null)
            {
                trans.Remove(fragmentDesc);
            }
            var descFragment = Fragment_SurveyDesc.Instance(surveyModel.Description);
            descFragment.Show(trans, TAG);
        }

        /// <summary>
        /// Rebuilds the question area for the given question. Both layouts are cleared first so
        /// that earlier answer buttons and indicators do not pile up. One answer button is created
        /// per entry in ListAnswers, and one page indicator per survey question.
        /// </summary>
        private void ShowQuestionDetails(SurveyQuestions question)
        {
            WelnenexTextView tvQuestion = FindViewById<WelnenexTextView>(Resource.Id.tvQuestionText);
            LinearLayout linearLayoutAnswer = FindViewById<LinearLayout>(Resource.Id.linearLayoutAnswer);
            LinearLayout linearLayoutPages = FindViewById<LinearLayout>(Resource.Id.linearLayoutPages);
            linearLayoutAnswer.RemoveAllViews();
            linearLayoutPages.RemoveAllViews();
            foreach (SurveyAnswers item in question.ListAnswers)
            {
                WelnenexTextView btnAnswer = new WelnenexTextView(this);
                btnAnswer.Text = item.AnswerText;
                // The Tag carries the answer id. Set_btnAnswer_Attributes and the click handler
                // both read it back, so it must be set before the attributes call below.
                btnAnswer.Tag = item.AnswerId;
                Set_btnAnswer_Attributes(ref btnAnswer);
                // Per-button guard that ignores a second click while the first one is still being
                // handled.
                var clicked = false;
                btnAnswer.Click += (s, e) =>
                {
                    if (clicked) return;
                    clicked = true;
                    try
                    {
                        WelnenexTextView selectedItem = (WelnenexTextView)s;
                        // Recording the choice on the question object keeps it in surveyModel, so
                        // it survives paging and is sent on submit.
                        question.SelectedAnswerId = (int)selectedItem.Tag;
                        selectedItem.SetBackgroundResource(Resource.Drawable.btn_normal);
                        selectedItem.Background.ClearColorFilter();
                        selectedItem.SetTextColor(Color.White);
                        // Restyles every other answer as unselected, so only one answer looks
                        // chosen at a time.
                        for (int i = 0; i < linearLayoutAnswer.ChildCount; i++)
                        {
                            if (i != linearLayoutAnswer.IndexOfChild(selectedItem))
                            {
                                linearLayoutAnswer.GetChildAt(i).SetBackgroundResource(Resource.Drawable.btn_normal);
                                linearLayoutAnswer.GetChildAt(i).Background.SetMyColorFilter(Color.White);
                                (linearLayoutAnswer.GetChildAt(i) as WelnenexTextView).SetTextColor(Color.Black);
                            }
                        }
                        // Auto-advance: while next is enabled and the following question is
                        // unanswered, a click moves on after 200 ms. For example, answering
                        // question 2 of 5 when question 3 is blank shows question 3. If question 3
                        // already has an answer, the screen stays on question 2.
                        if (btnNext.Enabled)
                        {
                            if (!surveyModel.Questions[index + 1].SelectedAnswerId.HasValue)
                            {
                                new Handler(Looper.MainLooper).PostDelayed(() =>
                                {
                                    btnNext.CallOnClick();
                                }, 200);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                    clicked = false;
                };
                linearLayoutAnswer.AddView(btnAnswer);
            }

            // Builds one indicator per question. The current question gets a large white circle
            // numbered from 1. Answered questions get a small circle in the main colour, and the
            // rest a small grey one.
            var listPages = new List<Button>();
            for (int i = 0; i < surveyModel.Questions.Count; i++)
            {
                var btnPage = new Button(this);
                btnPage.SetBackgroundResource(Resource.Drawable.btn_circular_question);
                if (i == index)
                {
                    var layoutParams = new FrameLayout.LayoutParams(100, 100);
                    layoutParams.SetMargins(7, 0, 7, 0);
                    btnPage.LayoutParameters = layoutParams;
                    btnPage.Background.SetMyColorFilter(Color.White);
                    btnPage.SetTypeface(FontSystem.Get_iran_sans(this), TypefaceStyle.Bold);
                    btnPage.TextSize = 10;
                    btnPage.SetTextColor(Color.Black);
                    btnPage.Text = (i + 1).ToString();
                }
                else
                {
                    var layoutParams = new FrameLayout.LayoutParams(30, 30);
                    layoutParams.SetMargins(10, 0, 10, 0);
                    btnPage.LayoutParameters = layoutParams;
                    // A null SelectedAnswerId compares as false here, so an unanswered question
                    // falls through to grey. An id of 0 or less also shows grey.
                    if (surveyModel.Questions[i].SelectedAnswerId > 0)
                    {
                        btnPage.Background.SetMyColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.mainColor)));
                    }
                    else
                    {
                        btnPage.Background.SetMyColorFilter(Color.LightGray);
                    }
                }
                listPages.Add(btnPage);
            }
            // The list is reversed before adding, so the last question's indicator is added to the
            // layout first and the first question's last.
            listPages.Reverse();
            listPages.ForEach(x => linearLayoutPages.AddView(x));
            tvQuestion.Text = question.QuestionText;
        }

        /// <summary>
        /// Styles a newly created answer button and marks it as selected when its Tag equals the
        /// answer already chosen for Questions[index]. The caller therefore must be showing the
        /// question at index.
        /// </summary>
        private void Set_btnAnswer_Attributes(ref WelnenexTextView btnAnswer)
        {
            var selectedAnswerId = surveyModel.Questions[index].SelectedAnswerId;
            var fl_LayoutParams = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent);
            fl_LayoutParams.SetMargins(10, 10, 10, 10);
            btnAnswer.LayoutParameters = fl_LayoutParams;
            btnAnswer.SetTypeface(FontSystem.Get_iran_sans(this), TypefaceStyle.Bold);
            btnAnswer.TextSize = 14;
            btnAnswer.SetBackgroundResource(Resource.Drawable.btn_normal);
            btnAnswer.Gravity = GravityFlags.Center;
            btnAnswer.SetPadding(5, 5, 5, 5);
            // Unanswered question or different answer: outlined with black text. Only the stored
            // answer is drawn filled with white text.
            if (!selectedAnswerId.HasValue || (int)btnAnswer.Tag != selectedAnswerId)
            {
                btnAnswer.SetTextColor(Color.Black);
                btnAnswer.SetBackgroundResource(Resource.Drawable.btn_normal_outline);
                return;
            }
            btnAnswer.SetTextColor(Color.White);
            btnAnswer.SetBackgroundResource(Resource.Drawable.btn_normal);
        }

        /// <summary>
        /// Looks up the navigation views and wires the submit, next, previous and skip handlers.
        /// Previous starts disabled because index begins at 0.
        /// </summary>
        private void InitWidgets()
        {
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            mainForm = FindViewById(Resource.Id.mainForm);
            btnNext = FindViewById<ImageView>(Resource.Id.btnNext);
            var btnPrevious = FindViewById<ImageView>(Resource.Id.btnPrevious);
            // In right-to-left layouts the arrow icons are swapped, so the visual direction
            // matches reading order while next still moves forward.
            if (PreferencesManager.IsRtl)
            {
                btnNext.SetImageResource(Resource.Drawable.ic_previous);
                btnPrevious.SetImageResource(Resource.Drawable.ic_next);
            }
            btnPrevious.Enabled = false;
            btnPrevious.Alpha = .5f;
            // Blocks repeated submits. After a successful save it is never reset, so the survey
            // cannot be sent twice from this screen.
            var canClick = true;
            BtnSubmit.Click += (a, c) =>
            {
                if (!canClick) return;
                canClick = false;
                // Any unanswered question stops the submit with a toast and re-enables the button.
                if (surveyModel.Questions.Any(x => !x.SelectedAnswerId.HasValue))
                {
                    Utils.ToastShow(this, GetString(Resource.String.MSG_COMPLETE_ALL_ANSERTS), true);
                    canClick = true;
                    return;
                }
                // The save runs after a 200 ms delay on the main looper. That lets the alert and
                // navigation that follow run on the UI thread.
                new Handler(Looper.MainLooper).PostDelayed(async () =>
                {
                    var res = await SaveChangesAsync();
                    if (res.Success)
                    {
                        var msg = GetString(Resource.String.MSG_SURVEY_RESPONSE_COMPLETED);
                        Utils.Alert.ShowAlert(this,
                            "",
                            msg,
                            InteractiveAlertStyle.Success,
                            functionalityText: GetString(Resource.String.BtnOk),
                            action: () =>
                            {
                                // openWorkBook decides whether confirming the success alert opens
                                // WorkBookActivity; either way this screen then finishes.
                                if (openWorkBook)
                                {
                                    var intent = new Intent(this, typeof(WorkBookActivity))
                                        .PutExtra(WorkBookActivity.TITLE, classTitle)
                                        .PutExtra(WorkBookActivity.SESSION_TITLE, sessionTitle)
                                        .PutExtra(WorkBookActivity.CLASS_ID, classId);
                                    StartActivity(intent);
                                }
                                Finish();
                                return true;
                            }
                            );
                    }
                    else
                    {
                        // Only the failure path re-enables submitting. A null or empty message
                        // falls back to the generic failure text.
                        canClick = true;
                        var msg = string.IsNullOrEmpty(res.Message)?
                            GetString(Resource.String.MSG_OPERATION_FAILED) : res.Message;
                        Utils.Alert.ShowAlert(this,
                            "",
                            msg,
                            InteractiveAlertStyle.Error);
                    }
                }, 200);

            };
            // One guard shared by next and previous, so a click on either is ignored while the
            // other is still being handled.
            var clicked = false;
            btnNext.Click += (s, e) =>
            {
                if (clicked) return;
                clicked = true;
                try
                {
                    index++;
                    ShowQuestionDetails(surveyModel.Questions[index]);
                    // Reaching the last question disables next. With 5 questions, moving from
                    // index 3 to 4 dims the next button.
                    if (index == surveyModel.Questions.Count - 1)
                    {
                        btnNext.Enabled = false;
                        btnNext.Alpha = .5f;
                    }

                    // Leaving the first question always makes previous usable again.
                    if (!btnPrevious.Enabled)
                    {
                        btnPrevious.Enabled = true;
                        btnPrevious.Alpha = 1;
                    }
                }
                catch (Exception ex)
                {
                }
                clicked = false;
            };
            btnPrevious.Click += (s, e) =>
            {
                if (clicked) return;
                clicked = true;
                try
                {
                    index--;
                    ShowQuestionDetails(surveyModel.Questions[index]);
                    // Returning to index 0 disables previous again, and the next handler
                    // re-enables it on the way forward.
                    if (index == 0)
                    {
                        btnPrevious.Enabled = false;
                        btnPrevious.Alpha = .5f;
                    }

                    if (!btnNext.Enabled)
                    {
                        btnNext.Enabled = true;
                        btnNext.Alpha = 1;
                    }
                }
                catch (Exception ex)
                {
                }
                clicked = false;
            };
            // Tries a tinted line drawable in the main colour; if that throws, the line's
            // background falls back to the main colour resource itself.
            try
            {
                FindViewById(Resource.Id.boottom_line).SetBackgroundResource(Resource.Drawable.line_orange);
                FindViewById(Resource.Id.boottom_line).Background.SetMyColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.mainColor)));
            }
            catch
            {
                FindViewById(Resource.Id.boottom_line).SetBackgroundResource(Resource.Color.mainColor);
            }
            var btnSkip = FindViewById<Button>(Resource.Id.btnSkip);
            btnSkip.Typeface = FontSystem.Get_iran_sans(this);
            btnSkip.Click += BtnSkip_Click;
            // Skipping is offered only when canSkip is set.
            btnSkip.Visibility = canSkip ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Opens the workbook with SURVEY_SKIPPED set to true and then finishes. No answers are
        /// sent.
        /// </summary>
        private void BtnSkip_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(WorkBookActivity))
                .PutExtra(WorkBookActivity.CLASS_ID, classId)
                .PutExtra(WorkBookActivity.TITLE, classTitle)
                .PutExtra(WorkBookActivity.SESSION_TITLE, sessionTitle)
                .PutExtra(WorkBookActivity.SURVEY_SKIPPED, true);
            StartActivity(intent);
            Finish();
        }

        #region Request

        /// <summary>
        /// Posts the answers and reports the outcome without throwing. Exceptions are logged and
        /// turned into a failure message. The progress indicator is shown for the duration and
        /// hidden on every return path.
        /// </summary>
        private async Task<ResultModel> SaveChangesAsync()
        {
            string msg = null;
            bool success = false;
            ShowProgress(true);
            try
            {
                // When offline, it returns early with the no-internet message and makes no
                // request.
                if (!Utils.IsOnline(this))
                {
                    msg = Resources.GetString(Resource.String.MSG_NO_INTERNET_ACCESS);
                    ShowProgress(false);
                    return new ResultModel { Success = success, Message = msg };
                }
                // Only SelectedAnswerId is copied into each question; the position in the list is
                // what ties an answer to its question.
                var questions = new List<SurveyQuestions>();
                surveyModel.Questions.ForEach(x => questions.Add(new SurveyQuestions
                {
                    SelectedAnswerId = x.SelectedAnswerId
                }));
                var surveyWorkBookModel = new SurveyWorkBookModel()
                {
                    TermId = surveyModel.TermId,
                    EntryId = surveyModel.EntryId,
                    EmployeeId = surveyModel.EmployeeId,
                    SurveyType = surveyModel.SurveyType,
                    Questions = questions
                };
                // The whole model is sent as one JSON string under a single form field.
                var serializedJsonModel = JsonConvert.SerializeObject(surveyWorkBookModel);
                var url = AppConstant.GET_SURVERY_WORKBOOK_INSERTED_RESULT;
                var dictionary = new Dictionary<string, string>
                {
                    {"JSONSerializedSurveyModel", serializedJsonModel}
                };
                var result = await HttpClientHelper.RequestWebApiAsync(
                    this,
                    url,
                    RequestTypes.PostDataByDictionary,
                    dictionary: dictionary);
                if (result.Success)
                {
                    var json = result.Content;
                    // The response body is read as a JSON boolean. A successful request that
                    // returns false gives success false with a null message, so the submit handler
                    // shows the generic failure text.
                    success = JsonConvert.DeserializeObject<bool>(json);
                }
                else
                {
                    // Request failures report no-internet when the connection dropped, and
                    // otherwise the message from the request result.
                    if (!result.Online)
                        msg = Resources.GetString(Resource.String.MSG_NO_INTERNET_ACCESS);
                    else
                    {
                        msg = result.Message;
                    }
                }
            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
                msg = Resources.GetString(Resource.String.MSG_OPERATION_FAILED);
                success = false;
            }
            ShowProgress(false);
            return new ResultModel {Success = success, Message = msg};
        }

        #endregion

        /// <summary>
        /// Swaps the submit button for the action-bar progress indicator while a request is
        /// running, and back again afterwards.
        /// </summary>
        private void ShowProgress(bool show)
        {
            if (show)
            {
                BtnSubmit.Visibility = ViewStates.Gone;
                progressActionBar.Visibility = ViewStates.Visible;
            }
            else
            {
                BtnSubmit.Visibility = ViewStates.Visible;
                progressActionBar.Visibility = ViewStates.Gone;
            }
        }

        #region Override

        /// <summary>
        /// Cancels requests still in flight and calls ShowHideViewWithAnimation with false, the
        /// reverse of the call made on reconnect.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }

        /// <summary>
        /// Reconnecting loads the survey and builds the view if it has not loaded yet; otherwise
        /// the form already built is shown again.
        /// </summary>
        public override void OnInternetConnected()
        {
            // mainForm and progressBar are assigned only in InitWidgets, so this flag also ensures
            // they exist before they are shown again.
            if (widgetsInitialized)
            {
                Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
                return;
            }
            InitRequestsAsync();
        }

        #endregion
    }
}
