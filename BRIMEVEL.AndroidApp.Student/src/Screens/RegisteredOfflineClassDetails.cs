/*
 * Shows one registered offline class: a course header, a two-level session picker grouped by
 * title, and, for the chosen session, its description, educational files, homework, the student's
 * saved answer, teacher feedback and a test or quiz card. OnCreate loads the course details, then
 * the session list and groups, then the last visited session id. GetCurrentSession builds the
 * session view from the shared fields currentSession, sessionOfCourse and offlineGroups. Locked or
 * unpaid sessions get a lock banner, an unlock request or a pay button whose outcome can come back
 * as a URI that ShowPaymentResult reads. Answers are edited in a FragmentPractice, uploaded
 * through a dialog and posted, and CheckIsEdited guards navigation so unsaved answers prompt to
 * save or discard.
 */
using Android.Content;
using System.Threading.Tasks;
using Android.OS;
using Newtonsoft.Json;
using Android.SweetAlerts;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using BRIMEVEL.AndroidApp.Student.Fragments;
using Android.Views;
using Android.Runtime;
using AndroidX.Fragment.App;
using System.IO;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Widgets;
using AndroidX.CardView.Widget;
using Android.App;
using static BRIMEVEL.AndroidApp.Student.Fragments.FragmentDialogUpload;

namespace BRIMEVEL.AndroidApp.Student.Screens
{

    /// <summary>
    /// Exported, so other apps may start this activity; ShowPaymentResult reads any URI carried in
    /// Intent.Data.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class RegisteredOfflineClassDetails : BasePracticeActivity
    {
        /// <summary>
        /// Used as the fragment tag for the upload dialog and the homework fragment; the answer
        /// fragment uses this value plus "answer".
        /// </summary>
        public const string TAG = "BRIMEVEL.AndroidApp.Student.Screens.RegisteredOfflineClassDetails";
        /// <summary>
        /// Read from the intent with a default of 0, so after OnCreate it holds a value; it is sent
        /// with almost every request below.
        /// </summary>
        private long? entryId = null;
        /// <summary>
        /// Term whose details and session list are requested; also read from the intent with a
        /// default of 0.
        /// </summary>
        private long termOfId;

        public bool IsNew = false;

        LinearLayout llRegistered;
        LinearLayout llUnRegistered;
        LinearLayout llMain;
        LinearLayout llSession;
        LinearLayout llHomework;
        LinearLayout liMali;
        LinearLayout llScore;
        LinearLayout llMaxScore;
        LinearLayout llDoneScore;
        LinearLayout llStatusScore;


        RelativeLayout rlImportantFile;
        RelativeLayout rlImportantHomework;
        RelativeLayout rlTeacher;
        RelativeLayout rlTest;
        RelativeLayout rlLock;

        WelnenexTextView tvTitle;
        WelnenexTextView tvDes;
        WelnenexTextView tvName;
        WelnenexTextView tvDate;
        WelnenexTextView tvDuration;
        WelnenexTextView tvSession;
        WelnenexTextView tvSumPrice;
        WelnenexTextView tvOk;
        WelnenexTextView tvTitleSession;
        WelnenexTextView tvTitleTest;
        WelnenexTextView tvScoreTest;
        WelnenexTextView tvStatusScore;
        WelnenexTextView tvStatusTest;
        WelnenexTextView tvMaxScore;
        WelnenexTextView tvDoneScore;
        WelnenexTextView tvTest;

        ImageView ivNext;
        ImageView ivBack;

        Button btnSubmitPrice;

        public List<FileModel> Files { get; set; } = new List<FileModel>();

        ProgressBar progressBar;

        CardView cvSelectSession;
        CardView cvTeacher;
        CardView cvTest;
        CardView cvJoinTest;

        RecyclerView rvFile;
        EducationalFileAdapter educationalAdapter;

        /// <summary>
        /// Session on screen, set by GetCurrentSession and UnlockAsync; most click handlers
        /// dereference it directly, so they rely on a session having been loaded.
        /// </summary>
        TermOfSessionModel currentSession = null;
        /// <summary>
        /// Course-level result from GetDetailsCourse; its Item supplies the header texts and the
        /// CourseId used when paying.
        /// </summary>
        EntryTermOfSessionOperationResult detailsCourse;
        /// <summary>
        /// Filled through the ref argument of FragmentPractice.GetFragmentResult with local files
        /// still waiting to be uploaded; emptied after a successful upload.
        /// </summary>
        List<UploadFileModel> listUpload;
        /// <summary>
        /// Homework fragment from InitView; the next two fields are the editable answer fragment
        /// and the read-only teacher feedback fragment. All three are destroyed in OnDestroy and
        /// ChangeSession.
        /// </summary>
        FragmentPractice fragmentPractice;
        FragmentPractice fragmentPracticeAnswer;
        FragmentPractice fragmentTeacherTip;
        /// <summary>
        /// Replaced only when GetSessionCourse gets at least one session back, so a failed or empty
        /// refresh keeps the previous groups and sessions.
        /// </summary>
        List<TitleModel> offlineGroups = null;
        List<TermOfSessionModel> sessionOfCourse = null;
        List<TermOfSessionFileModel> fileSessionList = null;
        /// <summary>
        /// Homework attachments of the current session; null when the session has no homework or no
        /// list, which makes InitView skip the homework fragment.
        /// </summary>
        List<TermOfSessionFileModel> homeWorkList = null;

        Button btnSubmit;
        CardView cvPractice;
        CardView cvPracticeAnswer;

        /// <summary>
        /// Records each uploaded file's server URL against its local path once an answer post
        /// succeeds.
        /// </summary>
        Helpers.DB_Helper.Data dbData;

        List<string> pathList;

        ViewGroup llEducationalFiles;
        /// <summary>
        /// Steps run in order: permissions, then view lookup, then the network chain started by
        /// GetDetailsCourse, then the payment result check, which needs sessionOfCourse loaded to
        /// reload a session.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.RegisteredOfflineClassDetails);
            entryId = Intent.GetLongExtra("EntryId", 0);
            termOfId = Intent.GetLongExtra("TermOfId", 0);

            dbData = new Helpers.DB_Helper.Data();

            await GetPermissions();

            InitWidget();

            await GetDetailsCourse();

            ShowPaymentResult();
        }

        /// <summary>
        /// Handles a launch whose URI has exactly two path segments, the first
        /// "UnRegisteredOfflineClassDetails" and the second a JSON OperationResult; any other URI,
        /// bad JSON or a null result is ignored.
        /// </summary>
        private void ShowPaymentResult()
        {
            OperationResult res;
            var uri = Intent.Data;
            var host = uri?.Host ?? "";

            // A launch without a URI gives an empty host here, so the method returns without
            // showing anything.
            if (host == "Ir.cysatorhcomplex.student")
            {
                var paths = uri.PathSegments;
                if (paths?.Count == 2 && paths[0] == "UnRegisteredOfflineClassDetails")
                {
                    try
                    {
                        res = JsonConvert.DeserializeObject<OperationResult>(paths[1]);
                    }
                    catch (JsonException)
                    {
                        return;
                    }
                    if (res == null)
                        return;
                    var title = res.Success ? GetString(Resource.String.attention) : GetString(Resource.String.error);
                    var style = res.Success ? InteractiveAlertStyle.Success : InteractiveAlertStyle.Error;
                    // The alert shows the server message either way; only on success does its
                    // callback mark the activity result Ok, refresh the session list and rebuild
                    // the current session.
                    Utils.ShowAlert(this, title, res.Message, style, async () =>
                    {
                        if (res.Success)
                        {
                            SetResult(Android.App.Result.Ok);
                            await GetSessionCourse();
                            Reload();
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Lets each practice fragment release its own resources before the activity is torn down;
        /// the null checks cover fragments that were never created.
        /// </summary>
        protected override void OnDestroy()
        {
            fragmentPractice?.Destory();
            fragmentPracticeAnswer?.Destory();
            fragmentTeacherTip?.Destory();
            base.OnDestroy();
        }
        /// <summary>
        /// Runs both permission checks on a worker thread and closes the activity when either is
        /// refused or throws.
        /// </summary>
        async Task GetPermissions()
        {
            // Read is checked first; if it fails, write is not asked and the result is false.
            var has = await Task.Run(() =>
            {
                try
                {
                    if (!OnRequestPermissionEvent(ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE))
                    {
                        Utils.ToastShow(this, GetString(Resource.String.requiredPermission), true);
                        return false;
                    }
                    if (!OnRequestPermissionEvent(ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
                    {
                        Utils.ToastShow(this, GetString(Resource.String.requiredPermission), true);
                        return false;
                    }
                    return true;
                }
                catch (Exception ex) { ErrorManager.AddLog(ex); return false; }
            });
            if (!has) Finish();
        }

        /// <summary>
        /// Looks up every view and wires the click handlers; it must run before any loader, since
        /// they all write into these fields.
        /// </summary>
        public void InitWidget()
        {
            pathList = new List<string>();

            btnSubmit = FindViewById<Button>(Resource.Id.btnSubmit);
            btnSubmit.Click += BtnSubmit_Click;
            cvPractice = FindViewById<CardView>(Resource.Id.cvPractice);
            cvPracticeAnswer = FindViewById<CardView>(Resource.Id.cvPracticeAnswer);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarDetail);
            rlImportantFile = FindViewById<RelativeLayout>(Resource.Id.rlImportantFile);
            rlImportantHomework = FindViewById<RelativeLayout>(Resource.Id.rlImportantHomework);
            rlTest = FindViewById<RelativeLayout>(Resource.Id.rlTest);
            rlLock = FindViewById<RelativeLayout>(Resource.Id.rlLock);

            llRegistered = FindViewById<LinearLayout>(Resource.Id.llRegistered);
            llUnRegistered = FindViewById<LinearLayout>(Resource.Id.llUnRegistered);
            llMain = FindViewById<LinearLayout>(Resource.Id.llMain);
            llSession = FindViewById<LinearLayout>(Resource.Id.llSession);
            llHomework = FindViewById<LinearLayout>(Resource.Id.llHomework);
            llScore = FindViewById<LinearLayout>(Resource.Id.llScore);
            llMaxScore = FindViewById<LinearLayout>(Resource.Id.llMaxScore);
            llDoneScore = FindViewById<LinearLayout>(Resource.Id.llDoneScore);
            llStatusScore = FindViewById<LinearLayout>(Resource.Id.llStatusScore);

            var mLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);

            tvDes = FindViewById<WelnenexTextView>(Resource.Id.tvDes);
            tvName = FindViewById<WelnenexTextView>(Resource.Id.tvName);
            tvDate = FindViewById<WelnenexTextView>(Resource.Id.tvDate);
            tvDuration = FindViewById<WelnenexTextView>(Resource.Id.tvDuration);
            tvSession = FindViewById<WelnenexTextView>(Resource.Id.tvSession);
            tvOk = FindViewById<WelnenexTextView>(Resource.Id.tvOk);
            tvTitle = FindViewById<WelnenexTextView>(Resource.Id.textViewTitle);
            tvSumPrice = FindViewById<WelnenexTextView>(Resource.Id.tvSumPrice);
            tvTitleSession = FindViewById<WelnenexTextView>(Resource.Id.tvTitleSession);
            tvTitleTest = FindViewById<WelnenexTextView>(Resource.Id.tvTitleTest);
            tvScoreTest = FindViewById<WelnenexTextView>(Resource.Id.tvScoreTest);
            tvStatusScore = FindViewById<WelnenexTextView>(Resource.Id.tvStatusScore);
            tvStatusTest = FindViewById<WelnenexTextView>(Resource.Id.tvStatusTest);
            tvMaxScore = FindViewById<WelnenexTextView>(Resource.Id.tvMaxScore);
            tvDoneScore = FindViewById<WelnenexTextView>(Resource.Id.tvDoneScore);
            tvTest = FindViewById<WelnenexTextView>(Resource.Id.tvTest);

            ivNext = FindViewById<ImageView>(Resource.Id.ivNextButton);
            ivNext.Click += IvNext_Click;
            ivBack = FindViewById<ImageView>(Resource.Id.ivBack);
            ivBack.Click += IvBack_Click;

            rvFile = FindViewById<RecyclerView>(Resource.Id.rvFile);
            cvSelectSession = FindViewById<CardView>(Resource.Id.cvSelectSession);
            cvTeacher = FindViewById<CardView>(Resource.Id.cvTeacher);
            liMali = FindViewById<LinearLayout>(Resource.Id.liMali);


            cvTest = FindViewById<CardView>(Resource.Id.cvTest);
            cvJoinTest = FindViewById<CardView>(Resource.Id.cvJoinTest);
            // The join card inside the test section routes to CvTest_Click, which picks the quiz
            // or the online test path.
            cvJoinTest.Click += CvTest_Click;

            rlTeacher = FindViewById<RelativeLayout>(Resource.Id.rlTeacher);

            cvSelectSession.Click += CvSelectSession_Click;
            // A vertical linear layout for the educational file list; the adapter is attached
            // later by GetSessionFile.
            rvFile.SetLayoutManager(mLayoutManager);
            rvFile.HasFixedSize = true;

            // Cleared until InitViewCourse sets the course title from the server.
            tvTitle.Text = "";

            btnSubmitPrice = FindViewById<Button>(Resource.Id.btnSubmitPrice);
            btnSubmitPrice.Click += BtnSubmitPrice_Click;

            llEducationalFiles = FindViewById<ViewGroup>(Resource.Id.llEducationalFiles);
        }

        /// <summary>
        /// Pays for the current session alone: the URL carries one session id, its price and
        /// isSession=true, and on success the returned message is opened as a URI with ACTION_VIEW.
        /// </summary>
        private async void BtnSubmitPrice_Click(object sender, EventArgs e)
        {
            // Copies the course id from the loaded details onto the session, using 0 when no
            // details item exists.
            currentSession.CourseId = detailsCourse.Item?.CourseId ?? 0;

            var _btnSubmitPrice = sender as Button;
            ShowProgress(true);

            var s = currentSession.Id.ToString();

            var url = $"Api/Student/RegisterClassOfflinePay2/?CourseId={currentSession.CourseId}&SessionIds={s}&SumPrice={currentSession.Price}&isSession={true}&activityName=RegisteredOfflineClassDetails";
            var resultPrice = await HttpClientHelper.RequestWebApiAsync(this, url);
            if (resultPrice.Success)
            {
                var ress = JsonConvert.DeserializeObject<DataBaseResult>(resultPrice.Content);

                // Result false means the server refused the payment, and its message is shown as
                // an error; a failed HTTP call shows nothing and only restores the button.
                if (ress.Result)
                {
                    var uri = Android.Net.Uri.Parse(ress.Message);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                }
                else
                {
                    Utils.ShowAlert(this, ress.Message, InteractiveAlertStyle.Error);
                }
            }

            // Runs on every path, so the button always grows back after the request ends.
            ShowProgress(false);
        }

        /// <summary>
        /// Rebuilds the current session without the unsaved-changes prompt; if the current id is no
        /// longer in the list, FindIndex gives -1 and the indexer throws inside ChangeSession's
        /// try, where it is only logged.
        /// </summary>
        private void Reload()
        {
            ChangeSession(sessionOfCourse.FindIndex(x => x.Id == currentSession.Id), false);
        }

        /// <summary>
        /// Animates the pay button's horizontal scale by a relative amount: from 1, show moves it
        /// to 0 over 250 ms and then reveals progressBarPay, and hide adds 1 back after hiding it.
        /// Because the change is relative, show and hide calls must alternate.
        /// </summary>
        private void ShowProgress(bool show)
        {
            if (show)
            {
                btnSubmitPrice.Animate()
                    .WithLayer()
                    .ScaleXBy(-1)
                    .SetDuration(250)
                   .WithEndAction(new Java.Lang.Runnable(() =>
                   {
                       var progress = FindViewById<ProgressBar>(Resource.Id.progressBarPay);
                       progress.Visibility = ViewStates.Visible;
                   }))
                    .Start();
            }
            else
            {
                btnSubmitPrice.Animate()
                    .WithLayer()
                    .ScaleXBy(1)
                    .SetDuration(250)
                   .WithStartAction(new Java.Lang.Runnable(() =>
                   {
                       var progress = FindViewById<ProgressBar>(Resource.Id.progressBarPay);
                       progress.Visibility = ViewStates.Gone;
                   }))
                    .Start();
            }
        }

        /// <summary>
        /// Saves the homework answer: uploads pending local files, merges them with kept files and
        /// audio into one JSON list, posts it with the answer text for the session's calendar id,
        /// and reloads the session on success.
        /// </summary>
        private async void BtnSubmit_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The calendar id, not the session id, is what the upload dialog and the answer
                // post receive as SessionId.
                var sessionId = currentSession.ColendarId;
                fragmentPracticeAnswer?.StopIfIsRecording();
                // Stopping a recording first lets the recorded audio reach the result and
                // listUpload.
                var res = fragmentPracticeAnswer.GetFragmentResult(ref listUpload);
                var answerFiles = new List<FileModel>();
                if (res.Files?.Any() ?? false)
                {
                    answerFiles.AddRange(res.Files);
                }

                var answerAudios = new List<FileModel>();
                // Audio is only kept here when it has no local file; a newly recorded clip travels
                // through listUpload and comes back as an uploaded entry instead.
                if (res.Audio != null && string.IsNullOrEmpty(res.Audio.LocalFile))
                {
                    answerAudios.Add(res.Audio);
                }

                var sessionFiles = new List<FileModel>();
                var uploadedFiles = new List<DownloadModel>();

                // The upload dialog is shown only when the fragment left local files in
                // listUpload; any earlier fragment with the same tag is removed first.
                if (listUpload != null && listUpload.Any())
                {
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    var prev = SupportFragmentManager.FindFragmentByTag(TAG);
                    if (prev != null) ft.Remove(prev);

                    var fm = new FragmentDialogUploadModel
                    {
                        Files = listUpload,
                        Title = this.GetString(Resource.String.voice_record)
                    };
                    var fragment = FragmentDialogUpload.Instance(fm, UploadTypes.Practice);
                    fragment.CalendarId = sessionId;
                    fragment.Show(ft, TAG);
                    // Waits until the dialog reports back; a null result and a failed result both
                    // end the save with an alert, keeping listUpload so a retry uploads again.
                    var resUpload = await fragment.OnUploadCompleted();
                    if (resUpload == null)
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.err_operation), InteractiveAlertStyle.Error);
                        return;
                    }
                    else if (!resUpload.Success)
                    {
                        if (string.IsNullOrEmpty(resUpload.Message)) resUpload.Message = GetString(Resource.String.err_on_upload_file);
                        Utils.ShowAlert(this, resUpload.Message, InteractiveAlertStyle.Error);
                        return;
                    }

                    if (fragment.ListDownloads != null)
                    {
                        uploadedFiles.AddRange(fragment.ListDownloads);
                        // Each uploaded file joins the post list by its server URL, with the
                        // "voice" key marking the recorded clip.
                        sessionFiles.AddRange(fragment.ListDownloads.Select(x => new FileModel { File = x.Url, IsVoice = x.Key == "voice" }));
                    }
                    try
                    {
                        // Renames the local voice recording to the file name the server gave it.
                        // Single throws unless exactly one "voice" download exists, and the empty
                        // catch then lets the save go on without the rename.
                        var voiceUploadPath = listUpload.FirstOrDefault(x => x.Key == "voice");
                        if (voiceUploadPath is not null)
                        {
                            System.IO.File.Move(voiceUploadPath.Src,
                                System.IO.Path.Combine(Path.GetDirectoryName(voiceUploadPath.Src), Path.GetFileName(fragment.ListDownloads.Single(x => x.Key == "voice").Url)));
                        }
                    }
                    catch { }
                    // A new empty list means the next CheckIsEdited does not count these files as
                    // pending.
                    listUpload = new List<UploadFileModel>();
                }

                // Entries with a null File are dropped; kept audio entries are flagged as voice
                // before they are added.
                sessionFiles.AddRange(answerFiles.Where(x => x.File != null));
                (answerAudios.Where(x => x.File != null)).ToList().ForEach(x => x.IsVoice = true);
                sessionFiles.AddRange(answerAudios.Where(x => x.File != null));

                // Absolute URLs are cut to the part after the first "/Files/" slash, so the posted
                // value starts with "Files/". For example, if "/Files/" begins at index 20, s is
                // 21 and count is the length minus 21.
                foreach (var item in sessionFiles)
                {
                    if (!string.IsNullOrEmpty(item?.File) && item.File.StartsWith("http"))
                    {
                        var s = item.File.IndexOf("/Files/") + 1;
                        var count = item.File.Length - item.File.IndexOf("/Files/") - 1;
                        item.File = item.File.Substring(s, count);
                    }
                }
                string sendListPath = JsonConvert.SerializeObject(sessionFiles);

                // Field names are fixed by the PostPracticeAnswerNew2 endpoint; the file list goes
                // as one serialized JSON string.
                var rv = new Dictionary<string, string>
                {
                    {"EntryId", entryId.GetValueOrDefault().ToString() },
                    {"SessionId", sessionId.ToString() },
                    {"SessionHomeWorkAnswer", res.PracticeText },
                    {"SerializedSessionHomeWorkPictures", sendListPath},
                };

                var progress = Utils.Alert.ProgressDialog(this);
                // The progress dialog is disposed as soon as the request returns, before any
                // result alert.
                var session = await HttpClientHelper.RequestWebApiAsync(this, "Api/Student/PostPracticeAnswerNew2", RequestTypes.PostDataByDictionary, dictionaryParam: rv);
                progress?.Dispose();

                if (session.Success)
                {
                    var ress = JsonConvert.DeserializeObject<DataBaseResult>(session.Content);
                    if (ress.Result)
                    {
                        foreach (var item in uploadedFiles)
                        {
                            // Only after the server accepts the answer are uploaded URLs mapped to
                            // their local files, with a value of 1.
                            dbData.SetValue(item.Url, item.LocalFile, 1);
                        }
                        Utils.ShowAlert(this, ress.Message, InteractiveAlertStyle.Success);
                        // Reload skips the unsaved-changes check and rebuilds the session, so the
                        // new answer is fetched back from the server.
                        Reload();
                    }
                    else
                    {
                        Utils.ShowAlert(this, ress.Message, InteractiveAlertStyle.Error);
                    }
                }
                else
                {
                    Utils.ShowAlert(this, session.Message, InteractiveAlertStyle.Error);
                }
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Compares the answer fragment's state with the session's saved PracticeAnswerList. Any
        /// difference in text, changed or pending files, file count, new local audio or audio path
        /// counts as edited. Sessions that are closed, have no homework or have no answer fragment
        /// are never edited.
        /// </summary>
        private bool CheckIsEdited()
        {
            if (currentSession == null) return false;
            if (!currentSession.IsOpen) return false;
            if (!currentSession.HasHomework) return false;
            if (fragmentPracticeAnswer == null) return false;
            // Calling this also refreshes listUpload through ref, so the pending-upload check
            // below sees the fragment's current state.
            var res = fragmentPracticeAnswer.GetFragmentResult(ref listUpload);
            var answerText = currentSession.PracticeAnswerList?.FirstOrDefault(x => x.IsAnswerText)?.Answer;
            if ((res.PracticeText ?? "") != (answerText ?? "")) return true;
            if (res.FilesChanged) return true;
            if (listUpload.Any()) return true;
            // The saved voice answer is the first entry ending in ".ogg"; the file count excludes
            // text answers and that entry. For example, one text, one .ogg and two images make a
            // fileCount of 2.
            var audio = currentSession.PracticeAnswerList?.FirstOrDefault(x => Path.GetExtension(x.FilePath) == ".ogg");
            var fileCount = currentSession.PracticeAnswerList?.Where(x => !x.IsAnswerText && x.Id != (audio?.Id ?? 0))?.Count() ?? 0;
            if (fileCount != (res.Files?.Count ?? 0)) return true;
            if (!string.IsNullOrEmpty(res.Audio?.LocalFile)) return true;
            // A missing audio on both sides compares as two empty strings and so is not a change.
            if ((res.Audio?.File ?? "") != (audio?.FilePath ?? "")) return true;
            return false;
        }
        /// <summary>
        /// Shows the loader, then after 256 ms on the main thread picks the session, fills either
        /// the registered or the unregistered layout, and ends with the label, arrows and InitView.
        /// </summary>
        private void GetCurrentSession(long id, bool isReload = false)
        {
            Utils.ShowHideViewWithAnimation(progressBar, llSession, true);
            new Handler(Looper.MainLooper).PostDelayed(async () =>
            {
                // Falls back to the first session with a non-zero id when the id is 0 or not
                // found, so a server answer of 0 opens the first real session.
                currentSession = sessionOfCourse?.FirstOrDefault(x => x.Id == id);
                if (currentSession == null || id == 0)
                {
                    currentSession = sessionOfCourse?.FirstOrDefault(x => x.Id != 0);
                }
                if (currentSession == null) return;
                // Registered content loads only for open sessions that are paid (MaliOk) or free.
                // Homework, files, answers and test load one after another, because each await
                // reads and writes currentSession.
                if (currentSession.IsOpen && (currentSession.MaliOk || (int)currentSession.Price == 0))
                {
                    ShowMessageImportantData();
                    GetHomeWork(currentSession);
                    await GetSessionFile();
                    await GetPracticeAnswer();
                    await GetTest();
                    ChangeVisibility(llRegistered, llUnRegistered);
                }
                else
                {
                    // Clears homework data so InitView, SetDataPracticeAnswer and CheckIsEdited
                    // see nothing to show or save for a session that cannot be used.
                    currentSession.HasHomework = false;
                    currentSession.PracticeAnswerList = new List<PracticeAnswerModel>();
                    currentSession.Description = "";
                    if (!currentSession.IsOpen)
                    {
                        rlLock.Visibility = ViewStates.Visible;
                        // A locked session gets one unlock attempt: on success the list is
                        // refetched and this method re-runs with isReload true, so a second lock
                        // cannot retry and loop.
                        if (!isReload && await UnlockAsync(id))
                        {
                            await GetSessionCourse();
                            GetCurrentSession(id, true);
                            return;
                        }
                    }
                    else
                    {
                        rlLock.Visibility = ViewStates.Gone;
                    }
                    // The payment banner is hidden for paid or free sessions and shown otherwise.
                    if (currentSession.MaliOk || currentSession.Price == 0)
                    {
                        liMali.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        liMali.Visibility = ViewStates.Visible;
                    }
                    ChangeVisibility(llUnRegistered, llRegistered);
                }

                // Both branches end here, so the label, arrows and description update for locked
                // sessions too.
                SetLabelCurrentSession(currentSession.Id);
                InitView();
            }, 256);
        }

        /// <summary>
        /// Asks the server to add a calendar entry for the session and reports its success;
        /// failures show a toast and return false.
        /// </summary>
        async Task<bool> UnlockAsync(long id)
        {
            // Repeats GetCurrentSession's lookup and fallback, since it runs before that method
            // has finished.
            currentSession = sessionOfCourse.FirstOrDefault(x => x.Id == id);
            if (currentSession == null || id == 0)
            {
                currentSession = sessionOfCourse.FirstOrDefault(x => x.Id != 0);
            }
            // An anonymous object sent as the body; termTestJoinId is 0 when the session has no
            // term test.
            var json = new
             {
                 key = currentSession.CalendarPractice,
                 entryId,
                 termOfSessionId = currentSession.Id,
                 calendarId = currentSession.Id,
                 termTestJoinId = currentSession.TermTest?.TermTestJoinId ?? 0,
                 duration = currentSession.Duration,
             };
            var res = await HttpClientHelper.RequestWebApiAsync(this, "Api/Student/AddIfNeedCalendar", RequestTypes.SendDataByDynamic, json);
            if (res.Success)
            {
                var op = JsonConvert.DeserializeObject<OperationResult>(res.Content);
                if (!op.Success) Utils.ToastShow(this, op.Message, true);
                return op.Success;
            }
            else
            {
                Utils.ToastShow(this, res.Message, true);
                return false;
            }
        }
        /// <summary>
        /// Each of the four importance flags shows or hides its own banner.
        /// </summary>
        void ShowMessageImportantData()
        {
            if (currentSession.ImportantTest)
            {
                rlTest.Visibility = ViewStates.Visible;
            }
            else
            {
                rlTest.Visibility = ViewStates.Gone;
            }
            if (currentSession.ImportantHomeworkApproval)
            {
                rlTeacher.Visibility = ViewStates.Visible;
            }
            else
            {
                rlTeacher.Visibility = ViewStates.Gone;
            }
            if (currentSession.ImportantFile)
            {
                rlImportantFile.Visibility = ViewStates.Visible;
            }
            else
            {
                rlImportantFile.Visibility = ViewStates.Gone;
            }
            if (currentSession.ImportantHomework)
            {
                rlImportantHomework.Visibility = ViewStates.Visible;
            }
            else
            {
                rlImportantHomework.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Fills the course header from detailsCourse; it needs GetDetailsCourse to have stored a
        /// result with a non-null Item.
        /// </summary>
        public void InitViewCourse()
        {
            tvTitle.Text = detailsCourse.Item.CourseTitle;
            tvName.Text = detailsCourse.Item.FullName.ToPersianNumber();
            // The date is prefixed with a fixed label, and both name and date pass through
            // ToPersianNumber.
            tvDate.Text = "تاریخ ثبت نام: " + detailsCourse.Item.RegisterDate.ToPersianNumber();
            Utils.ShowHideViewWithAnimation(llMain, llSession, true);
        }
        /// <summary>
        /// Writes the session texts and, when homework exists, rebuilds the read-only homework
        /// fragment in frameHomework; exceptions are logged and the loader may stay up.
        /// </summary>
        public void InitView()
        {
            try
            {
                tvDes.Text = currentSession.Description;
                tvTitleSession.Text = currentSession.Title.ToPersianNumber();
                tvDuration.Text = "مدت زمان: " + currentSession.Duration.ToPersianNumber();
                tvSumPrice.Text = currentSession.PriceText;

                // A null homeWorkList leaves the homework frame untouched; ChangeSession has
                // already removed the old fragment.
                if (homeWorkList != null)
                {
                    this.FindViewById<ViewGroup>(Resource.Id.frameHomework).RemoveAllViews();
                    FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                    var prev = SupportFragmentManager.FindFragmentByTag(TAG);
                    if (prev != null) ft.Remove(prev);

                    // The first attachment that FileManager types as audio becomes the fragment's
                    // voice entry, and every other attachment becomes a plain file.
                    var voiceSession = homeWorkList.FirstOrDefault(x => FileManager.GetFileTypeByName(x.FileName) == FileManager.FileTypes.Audio);
                    FileModel audio = null;
                    if (voiceSession != null)
                    {
                        audio = new FileModel
                        {
                            Id = voiceSession.id,
                            File = voiceSession.FilePath,
                            IsVoice = true,
                        };
                    }

                    var files = new List<FileModel>();
                    foreach (var item in homeWorkList.Where(x => voiceSession == null || x.id != voiceSession.id))
                    {
                        files.Add(new FileModel { Id = item.id, File = item.FilePath });
                    }

                    FragmentPracticeModel frgModel = new FragmentPracticeModel
                    {
                        Audio = audio,
                        Files = files,
                        PracticeText = currentSession.HomeworkText,
                    };
                    // The second argument is true here and for the teacher feedback; the answer
                    // fragment in GetPracticeAnswer passes false.
                    fragmentPractice = FragmentPractice.Instance(frgModel, true);
                    ft.Add(Resource.Id.frameHomework, fragmentPractice);
                    ft.Commit();
                }
                // Reverses the loader swap started in GetCurrentSession once the session content
                // is in place.
                Utils.ShowHideViewWithAnimation(llSession, progressBar, true);
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Shows the first view and hides the second.
        /// </summary>
        void ChangeVisibility(View v1, View v2)
        {
            v1.Visibility = ViewStates.Visible;
            v2.Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Shows the teacher feedback card only when the session has homework, a saved answer and
        /// feedback from GetPracticeAnswer; every other case falls through to hiding it.
        /// </summary>
        private void SetDataPracticeAnswer()
        {
            pathList.Clear();
            if (currentSession.HasHomework)
            {
                if (currentSession.PracticeAnswerList?.Count > 0)
                {
                    if (currentSession.TeacherFeedback == null)
                    {
                        cvTeacher.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // Builds a feedback fragment from the teacher's text and acceptance flag,
                        // adding the voice and the single file only when their paths are not
                        // empty.
                        cvTeacher.Visibility = ViewStates.Visible;
                        FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                        var prev = SupportFragmentManager.FindFragmentByTag("TeacherFeedback");
                        if (prev != null) ft.Remove(prev);
                        var frgModel = new FragmentPracticeModel
                        {
                            PracticeText = currentSession.TeacherFeedback.TeacherCheckedText,
                            Accepted = currentSession.TeacherFeedback.TeacherChecked,
                        };
                        if (!string.IsNullOrEmpty(currentSession.TeacherFeedback.TeacherCheckedVoice))
                        {
                            frgModel.Audio = new FileModel { File = currentSession.TeacherFeedback.TeacherCheckedVoice };
                        }
                        frgModel.Files = new List<FileModel>();
                        if (!string.IsNullOrEmpty(currentSession.TeacherFeedback.TeacherCheckedFile))
                        {
                            frgModel.Files.Add(new FileModel { File = currentSession.TeacherFeedback.TeacherCheckedFile });
                        }

                        fragmentTeacherTip = FragmentPractice.Instance(frgModel, true);
                        ft.Add(Resource.Id.frameTeacher, fragmentTeacherTip);
                        ft.Commit();
                    }
                    // Returns so the final hide below does not undo the visible card.
                    return;
                }
            }
            cvTeacher.Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Sets the test card and score rows from currentSession.TermTest, which GetTest fills just
        /// before this runs.
        /// </summary>
        private void SetDataTest()
        {
            // The max-score row starts hidden and reappears only for a passing score above 0.
            llMaxScore.Visibility = ViewStates.Gone;

            // Sessions without a test or quiz hide the whole test area.
            if (!currentSession.HasTest && !currentSession.HasTelvebexQuizTest)
            {
                cvTest.Visibility = ViewStates.Gone;
                tvTest.Visibility = ViewStates.Gone;
                llScore.Visibility = ViewStates.Gone;
                llDoneScore.Visibility = ViewStates.Gone;
                llStatusScore.Visibility = ViewStates.Gone;
            }
            else
            {
                var res = currentSession.TermTest;
                // A test flag with no loaded test, for example after a failed request, hides the
                // card but leaves the score rows as they were.
                if (res == null)
                {
                    cvTest.Visibility = ViewStates.Gone;
                    tvTest.Visibility = ViewStates.Gone;
                    return;
                }

                cvTest.Visibility = ViewStates.Visible;
                tvTest.Visibility = ViewStates.Visible;
                tvTitleTest.Text = res.Title;
                tvStatusTest.Text = res.Status.ToString();

                bool isOver = false;
                // A join id of 0 means the student has not joined, so the join card shows and all
                // score rows hide.
                if (res != null && res.TermTestJoinId.GetValueOrDefault() == 0)
                {
                    isOver = true;
                    cvJoinTest.Visibility = ViewStates.Visible;
                    llScore.Visibility = ViewStates.Gone;
                    llMaxScore.Visibility = ViewStates.Gone;
                    llDoneScore.Visibility = ViewStates.Gone;
                    llStatusScore.Visibility = ViewStates.Gone;
                }

                // Unjoined tests with no positive score stop here; an unjoined test that has a
                // score still fills the texts but keeps the join card.
                if (isOver && (int)res.Score.GetValueOrDefault() <= 0) { return; }

                // Scores are cast to int, so a fractional score is cut toward zero before display.
                var maxScore = (int)res.MaxScore.GetValueOrDefault();
                var scorePass = (int)res.PassScore.GetValueOrDefault();
                cvJoinTest.Visibility = isOver ? ViewStates.Visible : ViewStates.Gone;
                tvScoreTest.Text = ((int)res.Score.GetValueOrDefault()).ToString().ToPersianNumber();
                tvMaxScore.Text = maxScore.ToString().ToPersianNumber();
                tvDoneScore.Text = scorePass.ToString().ToPersianNumber();

                // Tests waiting for correction show the waiting text but hide all four rows,
                // including the status row that holds it.
                if (res.AwaitingCorrection.GetValueOrDefault())
                {
                    tvStatusScore.Text = Resources.GetString(Resource.String.waiting_correct);
                    llScore.Visibility = ViewStates.Gone;
                    llMaxScore.Visibility = ViewStates.Gone;
                    llDoneScore.Visibility = ViewStates.Gone;
                    llStatusScore.Visibility = ViewStates.Gone;
                    return;
                }

                // Score 12 with pass score 10 and max 20 shows all rows with "accepted". Max 0 or
                // pass 0 hides its own row. Score 8 only sets "not accepted" and leaves row
                // visibility as set earlier.
                if (res.Score.GetValueOrDefault() >= res.PassScore.GetValueOrDefault())
                {
                    llScore.Visibility = ViewStates.Visible;
                    llMaxScore.Visibility = maxScore > 0 ? ViewStates.Visible : ViewStates.Gone;
                    llDoneScore.Visibility = scorePass > 0 ? ViewStates.Visible : ViewStates.Gone;
                    llStatusScore.Visibility = ViewStates.Visible;
                    tvStatusScore.Text = Resources.GetString(Resource.String.accepted);
                }
                else
                {
                    tvStatusScore.Text = Resources.GetString(Resource.String.not_accepted);
                }
            }
        }
        /// <summary>
        /// Shows the homework and answer cards for sessions with homework and keeps a copy of its
        /// attachment list; the list and submit button appear only when HomworkList is not null.
        /// </summary>
        public void GetHomeWork(TermOfSessionModel session)
        {
            homeWorkList = null;

            if (session.HasHomework)
            {
                cvPractice.Visibility = ViewStates.Visible;
                cvPracticeAnswer.Visibility = ViewStates.Visible;

                if (session.HomworkList != null)
                {
                    llHomework.Visibility = ViewStates.Visible;
                    btnSubmit.Visibility = ViewStates.Visible;
                    homeWorkList = session.HomworkList.ToList();
                }
            }
            else
            {
                llHomework.Visibility = ViewStates.Gone;
                btnSubmit.Visibility = ViewStates.Gone;
                cvPractice.Visibility = ViewStates.Gone;
                cvPracticeAnswer.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Hands the path to whatever app handles ACTION_VIEW for that URI.
        /// </summary>
        private void OpenUrl(string path)
        {
            var uri = Android.Net.Uri.Parse(path);
            var intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        /// <summary>
        /// Labels the session as "group title-session title" and sets the arrow alpha. A session or
        /// group that cannot be found leaves both unchanged.
        /// </summary>
        private void SetLabelCurrentSession(long id)
        {
            var index = sessionOfCourse.FindIndex(x => x.Id == id);
            var session = sessionOfCourse.FirstOrDefault(x => x.Id == id);
            if (session == null) return;
            var offlineGroup = offlineGroups.FirstOrDefault(x => x.Id == session.GroupId);
            if (offlineGroup == null) return;
            // FindIndex is 0-based; the arrow logic expects the position counted from 1.
            index++;
            tvSession.Text = offlineGroup.Title + "-" + session.Title;

            ManageNextAndPreviousButtonAlpha(index);
        }

        /// <summary>
        /// Dims the arrows by position from 1: with 5 sessions, position 1 dims back only, position
        /// 5 dims next only and positions 2 to 4 brighten both. A single session dims both.
        /// </summary>
        private void ManageNextAndPreviousButtonAlpha(int indexCurrentSession)
        {
            // Checked first because with one session position 1 also equals Count, and both arrows
            // must be dimmed.
            if (sessionOfCourse.Count == 1)
            {
                ivBack.Alpha = 0.2f;
                ivNext.Alpha = 0.2f;
                return;
            }

            if (indexCurrentSession == sessionOfCourse.Count)
            {
                ivBack.Alpha = 1;
                ivNext.Alpha = 0.2f;
                return;
            }

            if (indexCurrentSession == 1)
            {
                ivBack.Alpha = 0.2f;
                ivNext.Alpha = 1;
                return;
            }

            if (indexCurrentSession < sessionOfCourse.Count)
            {
                ivBack.Alpha = 1;
                ivNext.Alpha = 1;
                return;
            }
        }


        /// <summary>
        /// First level of the session picker: one action per group, each opening that group's
        /// sessions.
        /// </summary>
        private void ShowBottomSheetGroups()
        {
            var move = new MyBottomSheetDialog(this);
            var actionsItems = new List<MyBottomSheetActionButton>();
            // Without groups from the server, a toast is shown and no sheet opens.
            if (offlineGroups == null)
            {
                Utils.ToastShow(this, GetString(Resource.String.activity_not_found), true);
                return;
            }

            foreach (var offlineGroup in offlineGroups)
            {
                actionsItems.Add(new MyBottomSheetActionButton
                {
                    Title = offlineGroup.Title.ToPersianNumber(),
                    IconResourceID = Resource.Drawable.pin_icon_blue_bold,
                    Action = () =>
                    {
                        ShowBottomSheetSession(offlineGroup);
                        return true;
                    },
                });
            }

            move.Show(GetString(Resource.String.practice_list), actionsItems);
        }

        /// <summary>
        /// Second level: lists the group's sessions with an icon chosen by IsOpen and switches to
        /// the picked one through ChangeSession, which may ask about unsaved changes.
        /// </summary>
        private void ShowBottomSheetSession(TitleModel group)
        {

            if (sessionOfCourse == null)
            {
                Utils.ToastShow(this, GetString(Resource.String.activity_not_found), true);
                return;
            }

            var move = new MyBottomSheetDialog(this);
            var actionsItems = new List<MyBottomSheetActionButton>();

            foreach (var session in sessionOfCourse.Where(x => x.GroupId == group.Id))
            {
                var drawe = 0;
                if (session.IsOpen)
                {
                    drawe = Resource.Drawable.pin_icon_bold;
                }
                else
                {
                    drawe = Resource.Drawable.edit_icon_blue_bold;
                }
                actionsItems.Add(new MyBottomSheetActionButton
                {
                    Title = session.Title.ToPersianNumber(),
                    IconResourceID = drawe,
                    Action = () =>
                    {
                        // IndexOf finds this session object in the current list; ChangeSession
                        // then opens it by id.
                        ChangeSession(sessionOfCourse.IndexOf(session));
                        return true;
                    },
                });
            }

            move.Show(group.Title, actionsItems);
        }

        #region Tasks

        /// <summary>
        /// Loads the course details and, on success, chains the header, the session list and the
        /// last visited session. Order matters because GetLastSessionVisit opens a session and
        /// needs sessionOfCourse.
        /// </summary>
        public async Task<bool> GetDetailsCourse()
        {
            var res = await HttpClientHelper.RequestWebApiAsync(this, $"Api/Student/Select_EntryTermOfSessionByTermOf?TermOfId={termOfId}&EntryId={entryId}");
            if (res.Success)
            {
                var op = JsonConvert.DeserializeObject<EntryTermOfSessionOperationResult>(res.Content);
                if (op != null)
                {
                    detailsCourse = op;
                    InitViewCourse();
                    await GetSessionCourse();
                    await GetLastSessionVisit();
                    return true;
                }
                else
                {
                    Utils.ToastShow(this, GetString(Resource.String.err_on_receive_information), true);
                    // Logs the whole HTTP result when the body deserialized to null.
                    ErrorManager.AddLog(new Exception(JsonConvert.SerializeObject(res)));
                    return false;
                }
            }
            else
            {
                Utils.ToastShow(this, res.Message, true);
                return false;
            }
        }
        /// <summary>
        /// Fetches all sessions of the term with their groups; failures toast, and a list with no
        /// items keeps the previous data.
        /// </summary>
        public async Task GetSessionCourse()
        {
            try
            {
                var res = await HttpClientHelper.RequestWebApiAsync(this, $"Api/Student/Select_TermOfSession?TermOfId={termOfId}&EntryId={entryId}");
                if (!res.Success)
                {
                    Utils.ToastShow(this, res.Message, true);
                    return;
                }

                var op = JsonConvert.DeserializeObject<TermOfSessionOperationResult<List<TermOfSessionModel>>>(res.Content);
                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message, true);
                    return;
                }

                if ((op.Items?.Count ?? 0) == 0)
                {
                    return;
                }

                sessionOfCourse = op.Items;
                offlineGroups = op.Groups;
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Asks which session the student last visited and opens it; the entry id is sent both in
        /// the query and the posted body.
        /// </summary>
        public async Task GetLastSessionVisit()
        {
            try
            {
                var url = $"Api/Student/Last_TermOfSessionId_By_Visit?EntryId={entryId.GetValueOrDefault().ToString()}";
                var dic = new Dictionary<string, string> { { "EntryId", entryId.ToString() }, };
                var res = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.PostDataByDictionary, dictionaryParam: dic);
                if (!res.Success)
                {
                    Utils.ToastShow(this, res.Message, true);
                    return;
                }

                var op = JsonConvert.DeserializeObject<OperationResult>(res.Content);
                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message, true);
                    return;
                }
                // A ResultId of 0 or an unknown id makes GetCurrentSession fall back to the first
                // session with a non-zero id.
                GetCurrentSession(op.ResultId);
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Resets the file section before the request, so any failure or empty result leaves it
        /// hidden with no adapter.
        /// </summary>
        public async Task GetSessionFile()
        {
            try
            {
                llEducationalFiles.Visibility = ViewStates.Gone;
                fileSessionList = new List<TermOfSessionFileModel>();
                rvFile.SetAdapter(null);

                var res = await HttpClientHelper.RequestWebApiAsync(this, $"Api/Student/Select_TermOfSessionFile?TermOfSessionId={currentSession.Id}&EntryId={entryId}");
                if (!res.Success)
                {
                    Utils.ToastShow(this, res.Message, true);
                    return;
                }
                var op = JsonConvert.DeserializeObject<TermOfSessionOperationResult<List<TermOfSessionFileModel>>>(res.Content);
                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message, true);
                    return;
                }

                if ((op.Items?.Count ?? 0) == 0)
                {
                    return;
                }

                llEducationalFiles.Visibility = ViewStates.Visible;

                fileSessionList = op.Items;
                educationalAdapter = new EducationalFileAdapter(this, fileSessionList);
                educationalAdapter.ItemClick += EducationalAdapter_ItemClick;
                rvFile.SetAdapter(educationalAdapter);
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Opens an educational file. Items with a third-party id first ask the server for a stream
        /// URL and stop if none comes back; others use FilePath. An unvisited file is reported
        /// before opening.
        /// </summary>
        private async void EducationalAdapter_ItemClick(TermOfSessionFileModel model, int position)
        {
            string url = null;

            if (model.ThirdPartyId > 0)
            {
                var requestUrl = $"Api/Student/GetVideoStreamUrl?videoId={model.ThirdPartyId}";
                var res = await HttpClientHelper.RequestWebApiAsync(this, requestUrl);

                if (res.Success)
                {
                    var resData = JsonConvert.DeserializeObject<OperationResult<string>>(res.Content);
                    if (resData.Success)
                    {
                        url = resData.Data;
                    }
                    else
                    {
                        Utils.ToastShow(this, resData.Message, true);
                    }
                }
                else
                {
                    Utils.ToastShow(this, res.Message, true);
                }

                if (string.IsNullOrEmpty(url))
                {
                    return;
                }
            }

            // Only set to FilePath when no stream URL was fetched.
            url = url ?? model.FilePath;

            bool visited;
            // The visit request is awaited before the file opens; the row is redrawn 3003 ms later
            // with the returned flag, which is false on any failure.
            if (!model.HasVisit)
            {
                visited = await SeenFileEducational(model.id);

                new Handler(Looper.MainLooper).PostDelayed(() =>
                {
                    model.HasVisit = visited;
                    rvFile.GetAdapter().NotifyItemChanged(position);
                }, 3003);
            }

            OpenUrl(url);
        }

        /// <summary>
        /// Loads the saved answer for the session's calendar id into a new editable answer
        /// fragment, then stores the answers and any teacher feedback and updates the feedback
        /// card.
        /// </summary>
        public async Task GetPracticeAnswer()
        {
            // A null list stays null here; a non-null one is emptied until the server answer
            // arrives.
            if (currentSession.PracticeAnswerList != null)
            {
                currentSession.PracticeAnswerList = new List<PracticeAnswerModel>();
            }

            try
            {
                // Without homework, no request is made; SetDataPracticeAnswer just hides the
                // feedback card.
                if (!currentSession.HasHomework)
                {
                    SetDataPracticeAnswer();
                    return;
                }

                var url = $"Api/Student/Select_PracticeAnswer?CalendarId={currentSession.ColendarId}&EntryId={entryId}";
                var res = await HttpClientHelper.RequestWebApiAsync(this, url);
                if (!res.Success)
                {
                    Utils.ToastShow(this, res.Message, true);
                    return;
                }
                var op = JsonConvert.DeserializeObject<TermOfSessionOperationResult<List<PracticeAnswerModel>>>(res.Content);
                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message, true);
                    return;
                }
                // The old answer views and any fragment tagged with TAG plus "answer" are removed
                // before the new fragment is added.
                this.FindViewById<ViewGroup>(Resource.Id.frameAnswer).RemoveAllViews();
                FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                var prev = SupportFragmentManager.FindFragmentByTag(TAG + "answer");
                if (prev != null) ft.Remove(prev);

                // Same split as in InitView, but keyed on the ".ogg" extension: the first .ogg
                // answer is the voice, and text answers are excluded from the files.
                var voiceSession = op.Items.FirstOrDefault(x => Path.GetExtension(x.FilePath) == ".ogg");
                FileModel audio = null;
                if (voiceSession != null)
                {
                    audio = new FileModel
                    {
                        Id = voiceSession.Id,
                        File = voiceSession.FilePath,
                        IsVoice = true,
                    };
                }

                var files = new List<FileModel>();

                foreach (var item in op.Items.Where(x => !x.IsAnswerText && (voiceSession == null || x.Id != voiceSession.Id)))
                {
                    files.Add(new FileModel { Id = item.Id, File = item.FilePath });
                }
                FragmentPracticeModel frgModel = new FragmentPracticeModel
                {
                    Audio = audio,
                    Files = files,
                    PracticeText = op.Items.FirstOrDefault(x => x.IsAnswerText)?.Answer
                };
                bool _is_new = false;
                fragmentPracticeAnswer = FragmentPractice.Instance(frgModel, _is_new);
                ft.Add(Resource.Id.frameAnswer, fragmentPracticeAnswer);
                ft.Commit();

                // Stored after the fragment is built, so CheckIsEdited compares the fragment
                // against the same items it was built from.
                currentSession.PracticeAnswerList = op.Items;

                // Feedback is rebuilt on each load, so a session without feedback clears any
                // earlier value.
                if (op.HasFeedback)
                {
                    currentSession.TeacherFeedback = new TeacherFeedbackModel
                    {
                        TeacherChecked = op.TeacherChecked,
                        TeacherCheckedFile = op.TeacherCheckedFile,
                        TeacherCheckedDate = op.TeacherCheckedDate,
                        TeacherCheckedVoice = op.TeacherCheckedVoice,
                        TeacherCheckedText = op.TeacherCheckedText,
                    };
                }
                else
                {
                    currentSession.TeacherFeedback = null;
                }

                SetDataPracticeAnswer();
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Clears the previous test, fetches a quiz when the session has one and otherwise an
        /// online test, then always runs SetDataTest, which hides the card if nothing loaded.
        /// </summary>
        public async Task GetTest()
        {
            currentSession.TermTest = null;

            if (currentSession.HasTelvebexQuizTest)
            {
                await GetTelvebexQuizTest();
            }
            else if (currentSession.HasTest)
            {
                await GetOnlineTest();
            }

            SetDataTest();
        }

        /// <summary>
        /// Looks up the quiz by entry id and the session's QuizGuid; the test is set only on full
        /// success.
        /// </summary>
        public async Task GetTelvebexQuizTest()
        {
            try
            {
                var url = $"Api/Student/SelectTelvebexQuizTermTest?entryId={entryId.GetValueOrDefault()}&codedId={currentSession.QuizGuid}";
                var res = await HttpClientHelper.RequestWebApiAsync(this, url);
                if (!res.Success)
                {
                    Utils.ToastShow(this, res.Message, true);
                    return;
                }
                var op = JsonConvert.DeserializeObject<TermOfSessionOperationResult<TermTestTermOfSessionModel>>(res.Content);
                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message, true);
                    return;
                }

                currentSession.TermTest = op.Items;
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Looks up the online test by session id and entry id; the test is set only on full
        /// success.
        /// </summary>
        public async Task GetOnlineTest()
        {
            try
            {
                var url = $"Api/Student/Select_TermTest?TermOfSessionId={currentSession.Id}&EntryId={entryId}";
                var res = await HttpClientHelper.RequestWebApiAsync(this, url);
                if (!res.Success)
                {
                    Utils.ToastShow(this, res.Message, true);
                    return;
                }
                var op = JsonConvert.DeserializeObject<TermOfSessionOperationResult<TermTestTermOfSessionModel>>(res.Content);
                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message, true);
                    return;
                }

                currentSession.TermTest = op.Items;
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Reports a file visit and returns whether the server accepted it; HTTP errors, refusals
        /// and exceptions all yield false.
        /// </summary>
        public async Task<bool> SeenFileEducational(long currentFileId)
        {
            try
            {
                var url = $"Api/Student/AddTermOfSessionFileVisit?SessionFileId={currentFileId}";
                var dic = new Dictionary<string, string> { { "SessionFileId", currentFileId.ToString() }, };
                var res = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.PostDataByDictionary, dictionaryParam: dic);
                if (!res.Success)
                {
                    Utils.ToastShow(this, res.Message, true);
                    return false;
                }

                var op = JsonConvert.DeserializeObject<OperationResult>(res.Content);
                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message, true);
                }

                return op.Success;
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Code 28 is the request code CvTest_Click uses for the online test; an Ok result reloads
        /// the session to show the new score.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (requestCode == 28 && (int)resultCode == (int)Android.App.Result.Ok)
            {
                Reload();
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
                // Every other result goes to the base activity and to the answer fragment.
                fragmentPracticeAnswer?.OnActivityResult(requestCode, resultCode, data);
            }
        }
        public override void GotToOffLineMode() { }
        public override void OnInternetConnected() { }

        /// <summary>
        /// With unsaved answer changes, shows a warning instead of leaving: Save runs the submit
        /// and stays, while Cancel closes the activity and drops the changes.
        /// </summary>
        public override void OnBackPressed()
        {
            bool isEdited = CheckIsEdited();
            if (isEdited)
            {
                var title = GetString(Resource.String.no_save_changes);
                var message = GetString(Resource.String.want_to_continue);
                Utils.Alert.ShowAlert(this, title, message, InteractiveAlertStyle.Warning, GetConfirmButton(), GetCancelButton(() => this.Finish()));
                return;
            }
            base.OnBackPressed();
        }

        /// <summary>
        /// Switches to the session at the given list index after an unsaved-changes check. Cancel
        /// on the warning re-enters with checkEdited false, which discards the edits; Save submits
        /// and stays on the current session.
        /// </summary>
        private void ChangeSession(int indexCurrentSession, bool checkEdited = true)
        {
            try
            {
                var isEdited = CheckIsEdited();
                if (isEdited && checkEdited)
                {
                    var title = GetString(Resource.String.no_save_changes);
                    var message = GetString(Resource.String.want_to_continue);
                    Utils.Alert.ShowAlert(this, title, message, InteractiveAlertStyle.Warning, GetConfirmButton(), GetCancelButton(() => ChangeSession(indexCurrentSession, false)));
                }
                else
                {
                    // Each practice fragment is destroyed and removed before the next session
                    // builds new ones in the same frames.
                    if (fragmentPractice != null)
                    {
                        fragmentPractice.Destory();
                        SupportFragmentManager.BeginTransaction().Remove(fragmentPractice).Commit();
                    }
                    if (fragmentPracticeAnswer != null)
                    {
                        fragmentPracticeAnswer.Destory();
                        SupportFragmentManager.BeginTransaction().Remove(fragmentPracticeAnswer).Commit();
                    }

                    if (fragmentTeacherTip != null)
                    {
                        fragmentTeacherTip.Destory();
                        SupportFragmentManager.BeginTransaction().Remove(fragmentTeacherTip).Commit();
                    }
                    // The index must be valid for sessionOfCourse; an invalid one throws and is
                    // only logged.
                    GetCurrentSession(sessionOfCourse[indexCurrentSession].Id);
                }
            }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Save runs the answer submit; the null sender and arguments are not read by
        /// BtnSubmit_Click.
        /// </summary>
        private InteractiveActionButton GetConfirmButton()
        {
            return new InteractiveActionButton
            {
                Title = GetString(Resource.String.save),
                Action = () => { BtnSubmit_Click(null, null); return true; },
            };
        }
        /// <summary>
        /// Cancel runs whatever action the caller supplies, such as finishing or switching without
        /// saving.
        /// </summary>
        private InteractiveActionButton GetCancelButton(System.Action act)
        {
            return new InteractiveActionButton
            {
                Title = GetString(Resource.String.cancel),
                Action = () => { act.Invoke(); return true; },
            };
        }

        #region Events
        private void CvSelectSession_Click(object sender, System.EventArgs e)
        {
            ShowBottomSheetGroups();
        }

        /// <summary>
        /// Quizzes get a participation link from the server and open in OnlineTrainingActivity.
        /// Other tests open OnlineTestActivity with coded ids under request code 28, which
        /// OnActivityResult handles.
        /// </summary>
        private async void CvTest_Click(object sender, System.EventArgs e)
        {
            if (currentSession.HasTelvebexQuizTest)
            {
                (sender as CardView).Enabled = false;
                // The card is disabled first so repeated taps cannot send duplicate link requests.
                var url = $"Api/Student/Quiz/NQParticipateLink?codedId={currentSession.TermTest.CodedId}";
                var res = await HttpClientHelper.RequestWebApiAsync(this, url);
                if (res.Success)
                {
                    var op = JsonConvert.DeserializeObject<OperationResult<MobileBrowserModel>>(res.Content);
                    if (op.Success)
                    {
                        Intent intent = new Intent(this, typeof(OnlineTrainingActivity));
                        intent.PutExtra("IsFromQuizTag", true);
                        intent.PutExtra("JsonDataTag", JsonConvert.SerializeObject(op.Data));
                        StartActivity(intent);
                        // After a successful launch, the card is enabled again 3003 ms later;
                        // error paths enable it at once.
                        new Handler(MainLooper).PostDelayed(() => { (sender as CardView).Enabled = true; }, 3003);
                    }
                    else
                    {
                        (sender as CardView).Enabled = true;
                        Utils.ToastShow(this, op.Message, true);
                    }
                }
                else
                {
                    Utils.ToastShow(this, res.Message, true);
                    (sender as CardView).Enabled = true;
                }
            }
            else
            {
                Intent intent = new Intent(this, typeof(OnlineTestActivity));
                intent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.JoinTestID", currentSession.TermTest.CodedTermTestJoinId);
                intent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.LastEntryID", currentSession.TermTest.CodedEntryId);
                intent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.TermTestID", currentSession.TermTest.CodedTermTestId);
                intent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.ClassId", currentSession.CodedClassID);
                intent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.TestTitle", currentSession.TermTest.Title);
                StartActivityForResult(intent, 28);
            }

        }
        /// <summary>
        /// Moves to the previous session unless the current one is first; an id not in the list
        /// gives -1 and also moves.
        /// </summary>
        private void IvBack_Click(object sender, System.EventArgs e)
        {
            if (sessionOfCourse == null || currentSession == null) return;
            int index = sessionOfCourse.FindIndex(x => x.Id == currentSession.Id);
            if (index != 0)
            {
                index -= 1;
                ChangeSession(index);
            }
        }
        /// <summary>
        /// Moves to the next session only when one exists after the current index.
        /// </summary>
        private void IvNext_Click(object sender, EventArgs e)
        {
            if (sessionOfCourse == null || currentSession == null) return;
            int index = sessionOfCourse.FindIndex(x => x.Id == currentSession.Id);
            index += 1;
            if (index < sessionOfCourse.Count)
            {
                ChangeSession(index);
            }
        }
        #endregion
    }
}
