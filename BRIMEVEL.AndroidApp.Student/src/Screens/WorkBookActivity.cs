/*
 * Shows a student's workbook for one class. OnCreate reads the class and mode flags from the
 * intent, then requests the workbook list from the web API and keeps only the first entry in the
 * workBook field, which every later step reads. Depending on that entry, the student may first be
 * shown an educational-history prompt, a payment reminder or a term survey, and each can move them
 * to another screen. Otherwise InitViews fills the list, the status block and the teacher note.
 * When a template exists, the toolbar button either downloads the workbook image into a file named
 * by the entry's id or, if that file is already there, opens it in the photo viewer.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using Xamarin.Essentials;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class WorkBookActivity : BaseActivity
    {
        /// <summary>
        /// Keys under which callers pass extras. OnCreate reads the class id as a long defaulting
        /// to 0, the workbook flag defaulting to true and the survey-skipped flag defaulting to
        /// false.
        /// </summary>
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.CLASS_ID";
        public static string SESSION_TYPE = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.SESSION_TYPE";
        public static string SESSION_TITLE = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.SESSION_TITLE";
        public static string TITLE = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.TITLE";
        public static string IS_WORKBOOK = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.IS_WORKBOOK";
        public static string SURVEY_SKIPPED = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.SURVEY_SKIPPED";
        #region Miscellaneous

        /// <summary>
        /// Holds downloaded workbook images, one file per workbook EntryId. InitViews creates the
        /// folder on demand.
        /// </summary>
        readonly string WorkbookDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "workbook");

        /// <summary>
        /// Image resources for BtnSubmit. The ready one is shown when the current entry's file
        /// exists or a download has finished without error or cancellation; the download one is
        /// shown in every other case.
        /// </summary>
        private const int WorkbookReadyIcon = 17301583;
        private const int WorkbookDownloadIcon = 17301633;

        private ProgressBar mainProgressBar;
        private View mainForm;
        private View noDataForm;
        /// <summary>
        /// Set from the caller's extra. When true, the term-survey redirect is suppressed in both
        /// modes, so the student is not sent straight back into a survey they just skipped.
        /// </summary>
        private bool surveySkipped;

        /// <summary>
        /// Cancels in-flight requests across the app and calls the show/hide helper with false, the
        /// reverse of the call InitViews makes with true once data is bound.
        /// </summary>
        public override void GotToOffLineMode()
        {

            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, false);
        }

        /// <summary>
        /// Reruns the whole request, so the history, payment and survey checks are applied again to
        /// fresh data, and InitViews may run a second time.
        /// </summary>
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
        public const int MenuId = Resource.Id.nav_workbook;

        #endregion
        /// <summary>
        /// Null until a successful response with at least one entry arrives; a later rerun replaces
        /// it. Its EntryId is formatted into the body of the next request.
        /// </summary>
        private WorkBookModel workBook;
        private WelnenexTextView workBookTitleTextView;
        private long classId;
        private string sessionTitle;
        private bool isWorkBook;
        /// <summary>
        /// Created anew for each download and read by the progress and completion handlers, so a
        /// second download replaces the bar and dialog the first one used.
        /// </summary>
        private ProgressBar horizontalProgress;
        private AlertDialog ProgressDialog;


        #region OnCreate
        /// <summary>
        /// Pulls class id, titles and flags from the intent before base setup, because the base
        /// class receives the title through the bundle built below.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {

            SetContentView(Resource.Layout.screen_workbook);

            classId = Intent.GetLongExtra(CLASS_ID, 0);
            sessionTitle = Intent.GetStringExtra(SESSION_TITLE);
            var title = Intent.GetStringExtra(TITLE);
            isWorkBook = Intent.GetBooleanExtra(IS_WORKBOOK, true);
            surveySkipped = Intent.GetBooleanExtra(SURVEY_SKIPPED, false);

            // This bundle, not savedInstanceState, is what base.OnCreate receives. It carries the
            // caller's title, or the default workbook title resource when the extra is null or
            // empty.
            var activityState = new Bundle();
            activityState.PutString(ACTIVITY_TITLE, string.IsNullOrEmpty(title) ? GetString(Resource.String.activity_workbook_title) : title);

            base.OnCreate(activityState);

            mainProgressBar = FindViewById<ProgressBar>(Resource.Id.mainProgressBar);
            mainForm = FindViewById<View>(Resource.Id.mainForm);
            noDataForm = FindViewById<View>(Resource.Id.noDataForm);
            workBookTitleTextView = FindViewById<WelnenexTextView>(Resource.Id._classTitle);

            // The call is not awaited, so the session title below is set first. InitViews can
            // later overwrite it with the workbook's ClassTitle.
            InitRequestsAsync();

            if(!string.IsNullOrEmpty(sessionTitle))
            {
                workBookTitleTextView.Text = sessionTitle;
            }
        }

        /// <summary>
        /// Fetches the workbook list for classId and decides what the student sees. The body comes
        /// from GET_WORKBOOKS_BY_STUDENT with the user id, true and the current EntryId, which is
        /// null on the first call and formats as empty. An empty list shows noDataForm; a null Data
        /// shows the server message as an error. A failed request or a null deserialized result
        /// leaves the screen unchanged.
        /// </summary>
        async void InitRequestsAsync()
        {
            var json = string.Format(AppConstant.GET_WORKBOOKS_BY_STUDENT, PreferencesManager.UserId, true, workBook?.EntryId);

            // ApiVersion is placed between the action path and the query string, and classId from
            // the intent is the only query parameter.
            var result = await HttpClientHelper.RequestWebApiAsync(this, "Api/Student/GetWorkBooksStudentList" + PreferencesManager.ApiVersion + "?classId=" + classId, RequestTypes.GetData, json, null, true, false, false);

            if (result.Success)
            {
                var res = JsonConvert.DeserializeObject<WorkBookResult>(result.Content);

                if (res != null)
                {
                    if (res.Data != null)
                    {
                        if (res.Data.Count > 0)
                        {
                            // Only the first entry is used; any others in Data are ignored.
                            workBook = res.Data[0];

                            // Outside workbook mode the screenForm card is hidden, and the history
                            // and payment checks are skipped; only the survey check applies.
                            if (isWorkBook == false)
                            {
                                FindViewById<CardView>(Resource.Id.screenForm).Visibility = ViewStates.Gone;

                                // The survey opens only when CanShowSurvey is true, the survey is
                                // unanswered, the caller did not report a skip, and
                                // Survey_ShowTermSurvey is true. If that last flag is false, the
                                // code falls through to InitViews. The return keeps InitViews from
                                // running here, because OpenSurvey calls it itself when no survey
                                // screen applies.
                                if (workBook.CanShowSurvey && !workBook.Survay_Answered && !surveySkipped)
                                {
                                    string termTitle = res.TermTitle;
                                    if (workBook.Survey_ShowTermSurvey)
                                    {
                                        OpenSurvey(workBook.Survey_SurveyType, workBook.Survey_TermID, termTitle, workBook.Survey_CanSkip);
                                        return;
                                    }
                                }

                                InitViews();
                            }
                            else
                            {

                                // History check: the warning cannot be dismissed. Yes opens the
                                // history screen and No closes this one. InitViews is never
                                // reached on this path, so the content is not bound behind the
                                // alert.
                                if (workBook.CheckEducationalHistory && !workBook.HasSeenOrComplatedEducationalHistory)
                                {

                                    string question = GetString(Resource.String.activity_workbook_noHaveDoEducationalHistory);
                                    Utils.Alert.ShowAlert(this, "", question, InteractiveAlertStyle.Warning, cancelable: false, editableText: false, selectableText: false, confirmButton: GetAlertConfirmButton(), cancelButton: GetAlertCancelButton());

                                }
                                else if (workBook.IsInDebit)
                                {
                                    // Texts of the debt reminder come from the workbook entry. The
                                    // branch ends with return, so the content stays unbound while
                                    // the student owes payment.
                                    var titleQuestion = workBook.RemindPaymentTitle;
                                    var textQuestion = workBook.RemindPaymentText;
                                    var hasMoreInfoUrl = !string.IsNullOrEmpty(workBook.MoreInfoUrl);
                                    var hasPendingPaymentPage = PreferencesManager.HasPendingPaymentPage;
                                    bool btnconfirm;
                                    // Sets whether the alert can be dismissed. For example, a
                                    // pending payment page plus a non-empty MoreInfoUrl gives
                                    // false, so the student must use a button; if either is
                                    // missing, the alert can be dismissed.
                                    if (hasPendingPaymentPage && hasMoreInfoUrl)
                                    {
                                        btnconfirm = false;
                                    }
                                    else
                                    {
                                        btnconfirm = true;
                                    }

                                    // Checked up front only to decide whether to show the payments
                                    // button. The button is left out only when the page cannot
                                    // open and both the pending-page preference and a more-info
                                    // URL are present.
                                    var btn = AccessPageHelper.CanOpen(this, "OnlinePaymentActivity");

                                    Utils.Alert.ShowAlert(this,
                                                          textQuestion, titleQuestion,
                                                          InteractiveAlertStyle.Warning,
                                                          cancelable: btnconfirm, editableText: false, selectableText: false,
                                                          confirmButton: (btn.Success || !hasPendingPaymentPage || !hasMoreInfoUrl) ? new InteractiveActionButton()
                                                          {
                                                              Title = GetString(Resource.String.activity_workbook_payments),
                                                              Action = () =>
                                                              {
                                                                  // Checked again at tap time. On failure, the
                                                                  // helper's message is shown as a toast and this
                                                                  // screen stays open.
                                                                  var result = AccessPageHelper.CanOpen(this, "OnlinePaymentActivity");

                                                                  if (!result.Success)
                                                                  {
                                                                      string content = this.Resources.GetString(Resource.String.connectionFailed);
                                                                      string moreInfo = result.Message;

                                                                      Helpers.Utils.ToastShow(this, moreInfo);
                                                                  }
                                                                  else
                                                                  {
                                                                      Intent intent = new Intent(this, typeof(OnlinePaymentActivity));
                                                                      // ClearTop and SingleTop together with Finish
                                                                      // replace this screen with the payment screen rather
                                                                      // than stacking on top of it.
                                                                      intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                      this.StartActivity(intent);
                                                                      this.Finish();
                                                                  }


                                                                  return true;
                                                              }

                                                          } : null,
                                    cancelButton: hasMoreInfoUrl ? new InteractiveActionButton()
                                    {
                                        Title = GetString(Resource.String.activity_workbook_moreInfo),
                                        Action = () =>
                                        {
                                            // Opens MoreInfoUrl with whatever app handles the view
                                            // action. This screen is not finished, so the student
                                            // can come back to it.
                                            Intent intent = new Intent(Intent.ActionView);
                                            intent.SetData(Android.Net.Uri.Parse(workBook.MoreInfoUrl));
                                            StartActivity(intent);
                                            return true;
                                        }

                                    } : null);
                                    return;
                                }
                                else
                                {
                                    if (workBook.CanShowSurvey && !workBook.Survay_Answered && !surveySkipped)
                                    {
                                        string termTitle = res.TermTitle;
                                        if (workBook.Survey_ShowTermSurvey)
                                        {
                                            OpenSurvey(workBook.Survey_SurveyType, workBook.Survey_TermID, termTitle, workBook.Survey_CanSkip);
                                            return;
                                        }
                                    }

                                    InitViews();
                                }

                            }

                            // Every path with a non-empty list returns here, so the empty-list
                            // handling below runs only when Count is 0.
                            return;
                        }
                        else
                        {

                            // The empty state replaces the spinner. The spinner is then forced to
                            // Gone as well.
                            Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true);

                            mainProgressBar.Visibility = ViewStates.Gone;
                        }
                    }
                    else
                    {
                        // A successful response with no Data is treated as an error, and the
                        // server's message is shown.
                        Utils.Alert.ShowAlert(this, "", res.Message, InteractiveAlertStyle.Error, null, null, null, false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Yes button for the history prompt. It checks page access again and, if access is
        /// allowed, replaces this screen with the history screen. OPEN_WORKBOOK is set so that
        /// screen knows it was reached from here. On failure it only shows a toast.
        /// </summary>
        private InteractiveActionButton GetAlertConfirmButton()
        {
            return new InteractiveActionButton()
            {
                Title = GetString(Resource.String.alert_yes),
                Action = () =>
                {
                    var result = AccessPageHelper.CanOpen(this, "EducationalHistoryActivity");

                    if (!result.Success)
                    {
                        string content = this.Resources.GetString(Resource.String.connectionFailed);
                        string moreInfo = result.Message;

                        Helpers.Utils.ToastShow(this, moreInfo);
                    }
                    else
                    {
                        Intent intent = new Intent(this, typeof(EducationalHistoryActivity)).PutExtra(EducationalHistoryActivity.OPEN_WORKBOOK, true);
                        intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                        this.StartActivity(intent);
                        this.Finish();
                    }

                    return true;
                }
            };
        }

        /// <summary>
        /// No button for the history prompt. It closes this screen, because the workbook stays
        /// blocked until the history is done.
        /// </summary>
        private InteractiveActionButton GetAlertCancelButton()
        {
            return new InteractiveActionButton()
            {
                Title = GetString(Resource.String.alert_no),
                Action = () =>
                {
                    this.Finish();
                    return true;
                }
            };
        }

        /// <summary>
        /// Sends the student to the survey that matches SurveyType. The force-info request uses
        /// workBook.ClassId from the response, while the extras pass classId from the intent.
        /// Teacher and Employee both open the user picker and differ only in the survey type extra.
        /// Institute opens SurveyActivity. Any other type opens SurveyUrl if it is non-empty. If no
        /// intent results, the workbook is shown instead. If the request fails, neither happens.
        /// </summary>
        async void OpenSurvey(int SurveyType, int TermId, string TermTitle, bool CanSkip)
        {
            var result1 = await HttpClientHelper.RequestWebApiAsync(this, "Api/Student/GetSurveyForceInfo" + PreferencesManager.ApiVersion + "?classId=" + workBook.ClassId, RequestTypes.GetData, null, null, true, false, false);
            if (result1.Success)
            {
                // Its response is used only in the final branch, for the external survey URL.
                var resSurveyType = JsonConvert.DeserializeObject<ForceSurveyModel>(result1.Content);

                Intent intent = null;

                if (SurveyType == AppConstant.SurveyTypes.Teacher)
                {
                    intent = new Intent(this, typeof(SelectUserForSurveyActivity))
                             .PutExtra(SelectUserForSurveyActivity.TERM_ID, TermId)
                             .PutExtra(SelectUserForSurveyActivity.CLASS_ID, classId)
                             .PutExtra(SelectUserForSurveyActivity.TERM_TITLE, TermTitle)
                             .PutExtra(SelectUserForSurveyActivity.CAN_SKIP, CanSkip)
                             .PutExtra(SelectUserForSurveyActivity.SURVEY_TYPE, AppConstant.SurveyTypes.Teacher);
                }
                else if (SurveyType == AppConstant.SurveyTypes.Employee)
                {
                    intent = new Intent(this, typeof(SelectUserForSurveyActivity))
                             .PutExtra(SelectUserForSurveyActivity.TERM_ID, TermId)
                             .PutExtra(SelectUserForSurveyActivity.CLASS_ID, classId)
                             .PutExtra(SelectUserForSurveyActivity.TERM_TITLE, TermTitle)
                             .PutExtra(SelectUserForSurveyActivity.CAN_SKIP, CanSkip)
                             .PutExtra(SelectUserForSurveyActivity.SURVEY_TYPE, AppConstant.SurveyTypes.Employee);
                }
                else if (SurveyType == AppConstant.SurveyTypes.Institute)
                {
                    intent = new Intent(this, typeof(SurveyActivity))
                            .PutExtra(SurveyActivity.CLASS_ID, classId)
                            .PutExtra(SurveyActivity.TERM_ID, TermId)
                            .PutExtra(SurveyActivity.TERM_TITLE, TermTitle)
                            .PutExtra(SurveyActivity.CAN_SKIP, CanSkip)
                            .PutExtra(SurveyActivity.SURVEY_TYPE, AppConstant.SurveyTypes.Institute);
                }
                else
                {
                    if (!string.IsNullOrEmpty(resSurveyType.SurveyUrl))
                    {
                        intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(resSurveyType.SurveyUrl));
                    }
                }

                // No matching survey screen and no URL means nothing blocks the workbook, so the
                // content is bound normally.
                if (intent == null)
                {
                    InitViews();
                }
                else
                {
                    // Replaces this screen, so returning from the survey does not land on a
                    // workbook that has not been unlocked.
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    this.StartActivity(intent);
                    this.Finish();
                }
            }
        }

        /// <summary>
        /// Binds workBook to the views. It returns at once while workBook is null. It may run more
        /// than once, for example after a reconnect; each run sets a new adapter on the list.
        /// </summary>
        void InitViews()
        {
            if (workBook == null)
            {
                return;
            }

            workBookTitleTextView.Text = workBook.ClassTitle;

            RecyclerView recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);

            // The slide-left layout animation is attached before the adapter is set, so the rows
            // animate as they first appear.
            Animation animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_animation_slide_left);
            recyclerView.LayoutAnimation = new LayoutAnimationController(animation);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));

            WorkBookAdapter adpt = new WorkBookAdapter(this, workBook);

            recyclerView.SetAdapter(adpt);

            // The status block and teacher note are prepared before mainForm is revealed in place
            // of the progress bar.
            ShowStatus();

            ShowTeacherDesc();
            Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, true);

            // Only workbook mode with a non-null WorkBookTemplateID and CanShowWorkbook swaps
            // screenForm for the workbook panel and wires the download/open button.
            if (isWorkBook)
            {
                if (workBook.WorkBookTemplateID != null && workBook.CanShowWorkbook)
                {
                    FindViewById(Resource.Id.screenForm).Visibility = ViewStates.Gone;
                    FindViewById(Resource.Id.ScreenWorkbook).Visibility = ViewStates.Visible;

                    if (!Directory.Exists(WorkbookDir))
                    {
                        Directory.CreateDirectory(WorkbookDir);
                    }
                    // The file is named only by EntryId; for example, entry 42 is stored as
                    // workbook/42 under the personal folder. So a file already on the device is
                    // reused across launches.
                    string FileName = Path.Combine(WorkbookDir, workBook.EntryId.ToString());

                    // The icon tells the student whether a tap will open the image or download it
                    // first.
                    if (File.Exists(FileName))
                    {
                        BtnSubmit.SetImageResource(WorkbookReadyIcon);
                    }
                    else
                    {
                        BtnSubmit.SetImageResource(WorkbookDownloadIcon);
                    }

                    // The handler is detached first, so running InitViews again, as after a
                    // reconnect, leaves a single handler on the button.
                    BtnSubmit.Click -= BtnSubmit_Click;
                    BtnSubmit.Click += BtnSubmit_Click;
                    BtnSubmit.SetPadding(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Shows the teacher's note in a dialog when TeacherDesc is non-empty. The alert variable
        /// is captured by the button handler before it is assigned. That works because the handler
        /// only runs on a tap, after Create has set it.
        /// </summary>
        private void ShowTeacherDesc()
        {
            if (!string.IsNullOrEmpty(workBook.TeacherDesc))
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                WelnenexTextView remindText = new WelnenexTextView(this);
                remindText.Text = workBook.TeacherDesc;
                remindText.Typeface = FontSystem.Get_iran_sans(this);
                remindText.SetPadding(10, 10, 10, 10);
                AlertDialog alert = null;
                builder.SetNeutralButton(Resource.String.OK, (s, e) =>
                 {
                     alert.Dismiss();
                 });
                builder.SetView(remindText);
                alert = builder.Create();
                alert.Show();
                // Button styling comes after Show, because the dialog's button can only be fetched
                // once the dialog is shown. The sizes and margins are in pixels.
                LinearLayout.LayoutParams layout_parameters = new LinearLayout.LayoutParams(350, 110);
                layout_parameters.SetMargins(14, 0, 14, 0);
                Button neutralBtn = alert.GetButton((int)DialogButtonType.Neutral);
                neutralBtn.SetPadding(59, 0, 59, 0);
                neutralBtn.Typeface = FontSystem.Get_iran_sans(this);
                neutralBtn.Background = GetDrawable(Resource.Drawable.simple_button);
                neutralBtn.LayoutParameters = layout_parameters;
            }

        }

        /// <summary>
        /// Decides on each tap from the disk state rather than the icon. If the folder or file was
        /// removed after InitViews, the image is downloaded again.
        /// </summary>
        private void BtnSubmit_Click(object sender, EventArgs e)
        {
            string fileName = Path.Combine(WorkbookDir, workBook.EntryId.ToString());

            if (!Directory.Exists(WorkbookDir) || !File.Exists(fileName))
            {
                DownloadWorkbook(fileName);
            }
            else
            {
                ShowWorkbook(fileName);
            }
        }

        /// <summary>
        /// Asks the API where the workbook image is, then starts downloading it to filePath while a
        /// dialog shows progress. The server returns its answer in Message. Any exception is
        /// logged, and the button is restored.
        /// </summary>
        async void DownloadWorkbook(string filePath)
        {
            progressActionBar.Visibility = ViewStates.Visible;
            BtnSubmit.Visibility = ViewStates.Gone;

            try
            {
                string requestUrl = string.Format(AppConstant.GET_WORK_BOOK_IMAGE, workBook.EntryId, workBook.WorkBookTemplateID);

                var result = await HttpClientHelper.RequestWebApiAsync(this, requestUrl, RequestTypes.GetData, null, null, true, false, false);

                if (result.Success)
                {
                    DataBaseResult res = JsonConvert.DeserializeObject<DataBaseResult>(result.Content);

                    // A null deserialized result is treated the same as Result false.
                    if (res?.Result == true)
                    {

                        string imageUrl;
                        // An absolute URL is used as given. Anything else is appended to
                        // PortalPath with no separator added; for example, a Message of
                        // files/a.jpg becomes PortalPath followed directly by files/a.jpg.
                        if (res.Message.StartsWith("http://") || res.Message.StartsWith("https://"))
                        {
                            imageUrl = res.Message;
                        }
                        else
                        {
                            imageUrl = PreferencesManager.PortalPath + res.Message;
                        }


                        using (WebClient webClient = new WebClient())
                        {
                            AlertDialog.Builder progressDialog = new AlertDialog.Builder(this);
                            horizontalProgress = new ProgressBar(this, null, Android.Resource.Attribute.ProgressBarStyleHorizontal);
                            progressDialog.SetView(horizontalProgress);
                            // Show returns the dialog, which is kept so the completion handler can
                            // dismiss it.
                            ProgressDialog = progressDialog.Show();

                            webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                            webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
                            // Returns at once. The lines after the try run as soon as the download
                            // has started, not when it ends; the dialog is what tracks the
                            // remaining transfer.
                            webClient.DownloadFileAsync(new Uri(imageUrl), filePath);
                        }
                    }
                    else
                    {
                        Utils.Alert.ShowAlert(this, "", res.Message, InteractiveAlertStyle.Error, null, null, null, false, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            progressActionBar.Visibility = ViewStates.Gone;
            BtnSubmit.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Dismisses the progress dialog and sets the button icon from the outcome. A cancelled or
        /// failed download sets the download icon, so the next tap tries again. Only a clean finish
        /// sets the ready icon.
        /// </summary>
        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            ProgressDialog?.Dismiss();
            if (e.Cancelled)
            {
                BtnSubmit.SetImageResource(WorkbookDownloadIcon);
                return;
            }

            if (e.Error != null)
            {
                BtnSubmit.SetImageResource(WorkbookDownloadIcon);
                return;
            }

            BtnSubmit.SetImageResource(WorkbookReadyIcon);
        }

        /// <summary>
        /// ProgressPercentage runs from 0 to 100, which fits the bar's default maximum. The true
        /// flag animates each step.
        /// </summary>
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            horizontalProgress.SetProgress(e.ProgressPercentage, true);
        }

        /// <summary>
        /// The local file path is passed as the image extra, along with the activity title and the
        /// class name from the title view.
        /// </summary>
        private void ShowWorkbook(string path)
        {
            Intent intent = new Intent(this, typeof(PhotoViewerActivity));

            intent.PutExtra(PhotoViewerActivity.IMAGE_URL, path);
            intent.PutExtra(PhotoViewerActivity.TITLE, Title);
            intent.PutExtra(PhotoViewerActivity.CLASS_NAME, workBookTitleTextView.Text);

            StartActivity(intent);
        }

        #endregion

        /// <summary>
        /// Fills and reveals the final status block. The early return fires only when the skill
        /// list exists and is empty. If workBook or SkillList is null, the lifted comparison is
        /// false and the method goes on. ShowStatus false also skips the block.
        /// </summary>
        private void ShowStatus()
        {
            if (workBook?.SkillList?.Count == 0)
            {
                return;
            }

            if (workBook.ShowStatus == false)
                return;

            FindViewById<View>(Resource.Id.workBookAttributesLayout).Visibility = ViewStates.Visible;
            var layoutFinalStatusBlock = FindViewById<RelativeLayout>(Resource.Id.layoutFinalStatusBlock);
            layoutFinalStatusBlock.Visibility = ViewStates.Visible;
            Color color;

            // Status 3 takes the positive color, 2 the negative color, and any other value the
            // theme color. All three badges share that color.
            if (workBook.Status == 3)
            {
                color = new Color(ContextCompat.GetColor(this, Resource.Color.status_secondarySkillPositive));
            }
            else if (workBook.Status == 2)
            {
                color = new Color(ContextCompat.GetColor(this, Resource.Color.status_secondarySkillNegative));
            }
            else
            {
                color = new Color(ContextCompat.GetColor(this, Resource.Color.themeColor));
            }

            var finalText = FindViewById<WelnenexTextView>(Resource.Id.finalText);
            finalText.Text = workBook.StatusText;

            MyDrawableCompat.SetMyColorFilter(finalText.Background, color);

            var finalGrade = FindViewById<WelnenexTextView>(Resource.Id.finalGrade);
            finalGrade.Text = workBook.StatusGrade;
            MyDrawableCompat.SetMyColorFilter(finalGrade.Background, color);

            var finalScore = FindViewById<WelnenexTextView>(Resource.Id.finalScore);
            finalScore.Text = workBook.StatusScore; 
            MyDrawableCompat.SetMyColorFilter(finalScore.Background, color);

            // Fades in one item after another, each taking 315 ms: the block first, then score,
            // grade and text, about 1260 ms in all. Each fade starts in the previous one's end
            // action.
            layoutFinalStatusBlock.Animate().Alpha(1).SetDuration(315)
                                  .WithEndAction(new Java.Lang.Runnable(() =>
                                  {
                                      finalScore.Animate().Alpha(1).SetDuration(315)
                                      .WithEndAction(new Java.Lang.Runnable(() =>
                                      {
                                          finalGrade.Animate().Alpha(1).SetDuration(315)
                                          .WithEndAction(new Java.Lang.Runnable(() =>
                                          {
                                              finalText.Animate().Alpha(1).SetDuration(315);

                                          }));
                                      }));
                                  }));
        }

        /// <summary>
        /// Opens the payment screen without the clear-top flags and without finishing, unlike the
        /// payments button in the debt alert.
        /// </summary>
        private void OpenOnlinePayment()
        {
            Intent intent = new Intent(this, typeof(OnlinePaymentActivity));
            this.StartActivity(intent);
        }

    }
}
