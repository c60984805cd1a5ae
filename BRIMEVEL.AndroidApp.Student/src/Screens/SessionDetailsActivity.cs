/*
 * Shows one practice session fetched from the server and lets the student send or edit an answer
 * made of text, files and a voice recording. OnCreate reads the intent extras and finds the views,
 * then starts InitRequestsAsync, which loads the session into Model and calls InitViews. InitViews
 * hosts up to three FragmentPractice instances: the practice itself (read-only), the student's
 * answer, and the teacher's feedback. LlSubmit_Click reads the answer fragment, uploads any
 * pending files through FragmentDialogUpload, and posts the result. OnBackPressed uses
 * CheckIsEdited to compare the answer fragment with Model before leaving. Model, listUpload and
 * fragmentPracticeAnswer are shared by all of these paths.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Util;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments;
using static BRIMEVEL.AndroidApp.Student.Fragments.FragmentDialogUpload;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Helpers.DB_Helper;
using static BRIMEVEL.AndroidApp.Student.Helpers.Utils;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using Refractored.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace BRIMEVEL.AndroidApp.Student.Screens 
{
    /// <summary>
    /// Exported = false means only this app can start the activity.
    /// </summary>
    [Activity(Exported = false, Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)] // It is used to repcae implecite tag on mnifest to have more customization
    public class SessionDetailsActivity : BasePracticeActivity
    {
        #region :::::::::::::::::::::  Fileds  :::::::::::::::::::::
        /// <summary>
        /// Also used as the fragment tag for the upload dialog, and for the lookups that remove an
        /// earlier tagged fragment before each fragment transaction.
        /// </summary>
        public const string TAG = "BRIMEVEL.AndroidApp.Student.Screens.SessionDetailsActivity";


        /// <summary>
        /// Intent extra keys. The caller passes the session id as a long; if it is missing,
        /// GetLongExtra yields 0.
        /// </summary>
        public static string SESSION_ID = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.SESSION_ID";
        public static string SESSION_TYPE = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.SESSION_TYPE";
        public static string SESSION_TITLE = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.SESSION_TITLE";
        public static string TITLE = "BRIMEVEL.AndroidApp.Student.Screens.WorkBookActivity.TITLE";
        /// <summary>
        /// Set to true after a successful submission; nothing in this class sets it back to false.
        /// </summary>
        public static bool NeedRefreshPracticeInfo = false;

        ProgressBar mainProgressBar;
        View mainForm;

        /// <summary>
        /// Null until the details request succeeds. LlSubmit_Click also overwrites its answer
        /// fields with the values being sent.
        /// </summary>
        WorkBookModel Model;

        WelnenexTextView workBookTitleTextView;
        WelnenexTextView tvDesc;
        WelnenexTextView tvPersonPractice;
        WelnenexTextView tvPersonPracticeTitle;
        WelnenexTextView tvTeacherTipTitle;

        LinearLayout llSubmit;

        long SessionId;
        string sessionTitle;

        /// <summary>
        /// Three separate fragments hosted in fl_practice_logs, fl_practice_logs_answer and
        /// fl_teacher_tip. The answer fragment stays null when Model.CanAnswer is false.
        /// </summary>
        FragmentPractice fragmentPractice;
        FragmentPractice fragmentPracticeAnswer;
        FragmentPractice fragmentTeacherTip;

        /// <summary>
        /// Local files picked but not yet uploaded. GetFragmentResult fills it through ref, and it
        /// is replaced with an empty list after a successful upload.
        /// </summary>
        List<FragmentDialogUpload.UploadFileModel> listUpload;

        /// <summary>
        /// Local store where each uploaded file's URL is mapped to its local path once the server
        /// accepts the answer.
        /// </summary>
        Helpers.DB_Helper.Data dbData;
        #endregion

        #region :::::::::::::::::::::  Methods  :::::::::::::::::::::
        /// <summary>
        /// SetContentView and the extras come first, so the title can be put into the bundle handed
        /// to the base class. The base receives this new bundle carrying ACTIVITY_TITLE, not
        /// savedInstanceState.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_session_details);
            dbData = new Helpers.DB_Helper.Data();

            SessionId = Intent.GetLongExtra(SESSION_ID, 0);
            sessionTitle = Intent.GetStringExtra(SESSION_TITLE);

            string title = Intent.GetStringExtra(TITLE);

            var bundle = new Bundle();
            // When the TITLE extra is null or empty, the SessionDetails resource string is used
            // instead.
            bundle.PutString(ACTIVITY_TITLE, string.IsNullOrEmpty(title) ? GetString(Resource.String.SessionDetails) : title);

            base.OnCreate(bundle);

            InitWidgets();
            // This call is async void, so OnCreate continues before the details arrive. The
            // session title below is therefore set first, and InitViews only fills in ClassTitle
            // when the view is still empty.
            InitRequestsAsync();


            if (!string.IsNullOrEmpty(sessionTitle))
            {
                workBookTitleTextView.Text = sessionTitle;
            }
        }
        protected override void OnDestroy()
        {
            fragmentPractice?.Destory();
            fragmentPracticeAnswer?.Destory();
            base.OnDestroy();
        }
        /// <summary>
        /// When the answer differs from the server copy, shows a warning whose Save button runs the
        /// submit handler and whose CloseSession button finishes without saving. Otherwise back
        /// works as usual.
        /// </summary>
        public override void OnBackPressed()
        {
            bool Edited = CheckIsEdited();

            if (Edited)
            {
                string title = GetString(Resource.String.Warning);
                string content = GetString(Resource.String.ChangesNotSave);

                Alert.ShowAlert(this, title, content, InteractiveAlertStyle.Warning, GetConfirmButton(), GetCancelButton());
            }
            else
            {
                base.OnBackPressed();
            }
        }
        /// <summary>
        /// Returns false when Model is null, CanEdit is false, or there is no answer fragment.
        /// Otherwise it compares the fragment's current result with Model. Example: the server
        /// holds one audio answer and the student deleted it, so model.Audio is null and the check
        /// on the audio count returns true.
        /// </summary>
        private bool CheckIsEdited()
        {
            bool answerNotMode = !(Model?.CanEdit ?? false);

            if (answerNotMode)
                return false;

            if (fragmentPracticeAnswer == null)
                return false;

            // Besides returning the model, this refills listUpload, so the pending-upload check
            // below sees the files picked so far.
            FragmentPracticeModel model = fragmentPracticeAnswer.GetFragmentResult(ref listUpload);

            // Null and empty text count as the same value.
            if ((model.PracticeText ?? "") != (Model.SessionHomeWorkAnswer ?? ""))
                return true;

            if (model.FilesChanged)
                return true;

            if (listUpload.Any())
                return true;

            if ((Model.SessionHomeWorkFilesAnswer?.Count ?? 0) != (model.Files?.Count ?? 0))
                return true;

            // A recording with a local file is one that has not been uploaded yet.
            if (!string.IsNullOrEmpty(model.Audio?.LocalFile))
                return true;

            if ((Model.SessionHomeWorkAudiosAnswer?.Count ?? 0) > 0 && model.Audio == null)
                return true;

            if ((Model.SessionHomeWorkAudiosAnswer?.Count ?? 0) == 0 && model.Audio != null)
                return true;

            return false;
        }

        /// <summary>
        /// The Save action reuses the submit handler, passing null sender and args; the handler
        /// does not read them.
        /// </summary>
        private InteractiveActionButton GetConfirmButton()
        {
            return new InteractiveActionButton
            {
                Title = GetString(Resource.String.Save),
                Action = () =>
                {
                    LlSubmit_Click(null, null);
                    return true;
                }
            };
        }
        private InteractiveActionButton GetCancelButton()
        {
            return new InteractiveActionButton()
            {
                Title = GetString(Resource.String.CloseSession),
                Action = () =>
                {
                    Finish();
                    return true;
                }
            };
        }

        /// <summary>
        /// Must run before InitViews, which writes to these fields.
        /// </summary>
        void InitWidgets()
        {
            mainProgressBar = FindViewById<ProgressBar>(Resource.Id.main_progress);
            mainForm = FindViewById(Resource.Id.main_form);

            workBookTitleTextView = FindViewById<WelnenexTextView>(Resource.Id.tv_title_session);
            tvDesc = FindViewById<WelnenexTextView>(Resource.Id.tv_instructor);
            tvPersonPractice = FindViewById<WelnenexTextView>(Resource.Id.tv_person_practice);
            tvPersonPracticeTitle = FindViewById<WelnenexTextView>(Resource.Id.tv_title_person_practice);
            tvTeacherTipTitle = FindViewById<WelnenexTextView>(Resource.Id.tv_teacher_tip_title);

            llSubmit = FindViewById<LinearLayout>(Resource.Id.ll_submit);
            llSubmit.Click += LlSubmit_Click; ;
        }
        /// <summary>
        /// Every result is forwarded to the answer fragment, when one exists, so it can handle
        /// results of activities it started.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            fragmentPracticeAnswer?.OnActivityResult(requestCode, resultCode, data);
        }
        /// <summary>
        /// Builds the answer from the answer fragment, uploads pending files first, then posts
        /// everything with PostPracticeAnswerNew2.
        /// </summary>
        private async void LlSubmit_Click(object sender, EventArgs e)
        {
            // Recording is stopped before the result is read, so a recording still in progress is
            // included in full.
            fragmentPracticeAnswer?.StopIfIsRecording();

            FragmentPracticeModel answerModel = fragmentPracticeAnswer.GetFragmentResult(ref listUpload);

            // The answer lists in Model are rebuilt from what the fragment holds now, not merged
            // with the old lists.
            Model.SessionHomeWorkFilesAnswer = new List<FileModel>();

            if (answerModel.Files?.Any() ?? false)
                Model.SessionHomeWorkFilesAnswer.AddRange(answerModel.Files);

            Model.SessionHomeWorkAudiosAnswer = new List<FileModel>();

            // Audio is carried over only when it has no local file, meaning it is already on the
            // server. A new local recording is expected in listUpload under the key "voice".
            if (answerModel.Audio != null && string.IsNullOrEmpty(answerModel.Audio.LocalFile))
            {
                Model.SessionHomeWorkAudiosAnswer.Add(answerModel.Audio);
            }

            Model.SessionHomeWorkAnswer = answerModel.PracticeText;

            List<FileModel> sessionFiles = new List<FileModel>();
            List<DownloadModel> uploadedFiles = new List<DownloadModel>();

            // Uploads go through a dialog that is awaited. A null result or a failure shows an
            // alert and returns before listUpload is cleared, so pressing Submit again retries the
            // same files.
            if (listUpload != null && listUpload.Any())
            {
                var ft = SupportFragmentManager.BeginTransaction();
                AndroidX.Fragment.App.Fragment prev = SupportFragmentManager.FindFragmentByTag(TAG);
                if (prev != null)
                {
                    ft.Remove(prev);
                }
                FragmentDialogUploadModel model = new FragmentDialogUploadModel
                {
                    Files = listUpload,
                    Title = this.GetString(Resource.String.UploadFiles),
                };

                FragmentDialogUpload fragment = FragmentDialogUpload.Instance(model, UploadTypes.Practice);
                fragment.CalendarId = SessionId;
                fragment.Show(ft, TAG);

                OperationResult result = await fragment.OnUploadCompleted();

                if (result == null)
                {
                    Utils.ShowAlert(this, GetString(Resource.String.UnknownExceptionCatch), InteractiveAlertStyle.Error);
                    return;
                }

                if (!result.Success)
                {
                    if (string.IsNullOrEmpty(result.Message))
                    {
                        // An empty failure message is replaced with the generic network message.
                        result.Message = GetString(Resource.String.NetworkExceptionMessage);
                    }
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                    return;
                }

                if (fragment.ListDownloads != null)
                {
                    uploadedFiles.AddRange(fragment.ListDownloads);

                    // Each uploaded item becomes a FileModel holding the server URL. IsVoice is
                    // set when its key is "voice".
                    sessionFiles.AddRange(fragment.ListDownloads.Select(x => new FileModel() { File = x.Url, IsVoice = x.Key == "voice" }));
                }
                // Renames the local voice file to the file name of its server URL so the local
                // copy matches that URL. Any exception, including Single finding no match or
                // several matches, is ignored so the submission still goes ahead.
                try
                {
                    var voice = listUpload.FirstOrDefault(x => x.Key == "voice");

                    if (voice != null)
                    {
                        System.IO.File.Move(voice.Src, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(voice.Src), System.IO.Path.GetFileName(fragment.ListDownloads.Single(x => x.Key == "voice").Url)));
                    }
                }
                catch
                { }

                listUpload = new List<FragmentDialogUpload.UploadFileModel>();
            }

            // Files already on the server follow the newly uploaded ones; entries with a null File
            // are left out.
            sessionFiles.AddRange(Model.SessionHomeWorkFilesAnswer.Where(x => x.File != null));

            var sessionAudiosTest = Model.SessionHomeWorkAudiosAnswer.Where(x => x.File != null);

            // ToList is needed to get List.ForEach. The elements are the same objects, so IsVoice
            // is set on the items that the AddRange below enumerates again.
            sessionAudiosTest.ToList().ForEach(x => x.IsVoice = true);

            sessionFiles.AddRange(sessionAudiosTest);

            foreach (FileModel item in sessionFiles)
            {
                if (!string.IsNullOrEmpty(item?.File) && item.File.StartsWith("http"))
                {
                    var ii = item.File.IndexOf("/Files/") + 1;

                    var count = item.File.Length - item.File.IndexOf("/Files/") - 1;
                    item.File = item.File.Substring(ii, count);
                }
            }

            // This one JSON list carries both the files and the voice items; the server tells them
            // apart by IsVoice.
            var sessionFilesJson = JsonConvert.SerializeObject(sessionFiles);


            var arg = new Dictionary<string, string>
            {
                { "EntryId", Model.EntryId.ToString() },
                { "SessionId", SessionId.ToString() },
                { "SessionHomeWorkAnswer", Model.SessionHomeWorkAnswer},
                { "SerializedSessionHomeWorkPictures", sessionFilesJson }
            };

            // The progress dialog only covers the post request; the upload dialog handled its own
            // progress.
            IDisposable progress = Alert.ProgressDialog(this);


            Models.Result result2 = await HttpClientHelper.RequestWebApiAsync(this, "Api/Student/PostPracticeAnswerNew2", RequestTypes.PostDataByDictionary, null, arg);

            progress?.Dispose();

            // Success is checked at two levels: the HTTP call must succeed, then the body's
            // DataBaseResult.Result must be true.
            if (result2.Success)
            {

                var db = JsonConvert.DeserializeObject<DataBaseResult>(result2.Content);

                if (db.Result)
                {
                    foreach (var file in uploadedFiles)
                    {
                        // Records each uploaded URL against its local file with the value 1.
                        dbData.SetValue(file.Url, file.LocalFile, 1);
                    }

                    NeedRefreshPracticeInfo = true;

                    // The activity finishes only when the success alert is dismissed.
                    Utils.ShowAlert(this, db.Message, InteractiveAlertStyle.Success, () => Finish());
                }
                else
                {
                    Utils.ShowAlert(this, db.Message, InteractiveAlertStyle.Error);
                }
            }
            else
            {
                Utils.ShowAlert(this, result2.Message, InteractiveAlertStyle.Error);
            }
        }
        /// <summary>
        /// Called from OnCreate and again from OnInternetConnected. On failure nothing changes, so
        /// the progress bar stays visible until a later call succeeds.
        /// </summary>
        async void InitRequestsAsync()
        {
            Models.Result result = await HttpClientHelper.RequestWebApiAsync(this, string.Format("Api/Student/PracticeDetails/{0}", SessionId));

            if (result.Success)
            {
                Model = JsonConvert.DeserializeObject<WorkBookModel>(result.Content);

                InitViews();
            }
        }

        /// <summary>
        /// Returns early when Model is null. Otherwise it fills every section from Model and ends
        /// by swapping the progress bar for the form.
        /// </summary>
        private async void InitViews()
        {
            if (Model == null)
                return;

            // The camera and voice permission checks run off the UI thread through Task.Run.
            // Either refusal shows the camera-permission toast and makes result false.
            bool result = await Task.Run(() =>
            {
                try
                {
                    if (!OnRequestPermissionEvent(Request_Codes.PERMISSIONS_CAMERA))
                    {
                        Utils.ToastShow(this, GetString(Resource.String.PermissionCameraException), true);
                        return false;
                    }

                    if (!OnRequestPermissionEvent(Request_Codes.PERMISSIONS_VOICE))
                    {
                        Utils.ToastShow(this, GetString(Resource.String.PermissionCameraException), true);
                        return false;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                    return false;
                }
            });

            if (!result)
            {
                Finish();
            }
            #region :::::::::::::::::::::  استاد تمرین‌های  :::::::::::::::::::::

            #region :::::::::::::::::::::  بخش های کنترلی  :::::::::::::::::::::

            // A title passed in the intent takes priority over the class title.
            if (string.IsNullOrEmpty(workBookTitleTextView.Text))
                workBookTitleTextView.Text = Model.ClassTitle;


            // tvDesc becomes visible only when there is lock text; otherwise its layout visibility
            // is left as it is.
            if (!string.IsNullOrEmpty(Model.PracticeLockDesc))
            {
                tvDesc.Visibility = ViewStates.Visible;
                tvDesc.Text = Model.PracticeLockDesc;

            }
            string p = Resources.GetString(Resource.String.PersonPractice_Def);
            // The title and value are shown or hidden together.
            if (string.IsNullOrEmpty(Model.PersonPractice))
            {
                tvPersonPracticeTitle.Visibility = tvPersonPractice.Visibility = ViewStates.Gone;
            }
            else
            {
                tvPersonPracticeTitle.Visibility = tvPersonPractice.Visibility = ViewStates.Visible;
                tvPersonPractice.Text = string.IsNullOrEmpty(Model.PersonPractice) ? p : Model.PersonPractice;
            }

            #endregion

            #region Working tab

            // This only ever makes the header visible, never hides it.
            if (Model.HasSessionPractice)
            {
                FindViewById(Resource.Id.header_working).Visibility = ViewStates.Visible;
            }

            // The skills list is built only when SkillList has items; the adapter receives the
            // whole Model.
            if (Model.SkillList?.Count > 0)
            {
                FindViewById(Resource.Id.header_skills).Visibility = ViewStates.Visible;

                RecyclerView rvStudents = FindViewById<RecyclerView>(Resource.Id.rv_students);
                Android.Views.Animations.Animation resId = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.layout_fall_down);
                rvStudents.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(resId);

                rvStudents.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));

                WorkBookAdapter WorkBookAdapter = new WorkBookAdapter(this, Model);

                rvStudents.SetAdapter(WorkBookAdapter);
            }





            #endregion

            #region Answering tab

            bool showHeaderStatus = true;

            // The answering header is hidden only when the practice has no audio, no files and no
            // text.
            if (Model.SessionHomeWorkAudios?.FirstOrDefault() == null && Model.SessionHomeWorkFiles?.Any() != true &&
                string.IsNullOrEmpty(Model.SessionHomeWork))
            {
                showHeaderStatus = false;
            }

            if (!showHeaderStatus)
            {
                FindViewById(Resource.Id.header_answering).Visibility = ViewStates.Gone;
            }

            var transaction = this.SupportFragmentManager.BeginTransaction();

            var prev = this.SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev != null)
            {
                transaction.Remove(prev);
            }

            // The second argument true shows the teacher's practice as read-only.
            fragmentPractice = FragmentPractice.Instance(new FragmentPracticeModel
            {
                Audio = Model.SessionHomeWorkAudios?.FirstOrDefault(),
                Files = Model.SessionHomeWorkFiles,
                PracticeText = Model.SessionHomeWork
            }, true);

            transaction.Replace(Resource.Id.fl_practice_logs, fragmentPractice);
            transaction.Commit();

            #endregion

            #endregion

            #region :::::::::::::::::::::  استاد تمرین‌های ارسالی  :::::::::::::::::::::

            // When CanAnswer is true, the answer fragment is read-only whenever CanEdit is false,
            // and in that case the submit button is hidden.
            if (Model.CanAnswer)
            {
                var transactionAnswer = this.SupportFragmentManager.BeginTransaction();

                var prevAnswer = this.SupportFragmentManager.FindFragmentByTag(TAG);
                if (prevAnswer != null)
                {
                    transactionAnswer.Remove(prevAnswer);
                }
                // In that case CheckIsEdited also returns false, so back goes straight out.
                bool studentCanNotAnswerAgain = !Model.CanEdit;

                if (studentCanNotAnswerAgain)
                {
                    llSubmit.Visibility = ViewStates.Gone;
                }

                fragmentPracticeAnswer = FragmentPractice.Instance(new FragmentPracticeModel
                {
                    Audio = Model.SessionHomeWorkAudiosAnswer?.FirstOrDefault(),
                    Files = Model.SessionHomeWorkFilesAnswer,
                    PracticeText = Model.SessionHomeWorkAnswer
                }, studentCanNotAnswerAgain);

                transactionAnswer.Replace(Resource.Id.fl_practice_logs_answer, fragmentPracticeAnswer);
                transactionAnswer.Commit();

            }
            else
            {
                // With no answer fragment, CheckIsEdited returns false and OnActivityResult
                // forwards nothing.
                llSubmit.Visibility = ViewStates.Gone;

                FindViewById(Resource.Id.header_answering_log).Visibility = ViewStates.Gone;
            }
            // Feedback is shown when HasTeacherTip finds any content in it.
            if (HasTeacherTip(Model))
            {
                tvTeacherTipTitle.Visibility = ViewStates.Visible;

                var transactionTeacherTip = this.SupportFragmentManager.BeginTransaction();

                var prevTeacherTip = this.SupportFragmentManager.FindFragmentByTag(TAG);
                if (prevTeacherTip != null)
                {
                    transactionTeacherTip.Remove(prevTeacherTip);
                }

                fragmentTeacherTip = FragmentPractice.Instance(new FragmentPracticeModel
                {
                    Audio = new FileModel { File = Model.Feedback?.Voice },
                    Files = Model.Feedback?.Files ?? new List<FileModel>(),
                    PracticeText = Model.Feedback?.Text,
                    Accepted = Model.Feedback?.Accept
                }, true);

                transactionTeacherTip.Replace(Resource.Id.fl_teacher_tip, fragmentTeacherTip);
                transactionTeacherTip.Commit();
            }
            else
            {
                tvTeacherTipTitle.Visibility = ViewStates.Gone;

                FindViewById(Resource.Id.fl_teacher_tip).Visibility = ViewStates.Gone;
            }
            #endregion

            // Passing true shows mainForm and hides mainProgressBar.
            Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, true);
        }

        /// <summary>
        /// Returns true when the feedback has any of: non-empty text, a non-empty voice link, at
        /// least one file, or a non-null Accept value. Example: Accept set to false with nothing
        /// else still returns true.
        /// </summary>
        private bool HasTeacherTip(WorkBookModel model)
        {
            if (!string.IsNullOrEmpty(model.Feedback?.Text))
            {
                return true;
            }
            if (!string.IsNullOrEmpty(model.Feedback?.Voice))
            {
                return true;
            }

            if (model.Feedback?.Files?.Any() == true)
            {
                return true;
            }
            if (model.Feedback?.Accept != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Going offline cancels the app's pending requests. Coming back online runs the details
        /// request again and rebuilds the views.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
        }
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
        #endregion
    }
}
