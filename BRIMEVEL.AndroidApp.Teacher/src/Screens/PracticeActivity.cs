/*
 * Shows one student's practice, that student's answer and the teacher's tip for a single class
 * entry, and sends the teacher's tip and per-file answer notes to the web API. OnCreate reads the
 * entry summary from the intent and binds the widgets. InitRequestsAsync then loads the
 * PracticeAndAnswerModel, and InitViews builds three FragmentPractice instances from it. The two
 * submit handlers read the current content back from the answer and tip fragments through
 * GetFragmentResult, upload any new tip files through FragmentDialogUpload, and post the result.
 * Back presses go through HelloBack to BackPressed, which compares the fragments with the loaded
 * model before leaving.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using static BRIMEVEL.AndroidApp.Teacher.Fragments.FragmentDialogUpload;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static BRIMEVEL.AndroidApp.Teacher.Helpers.Utils;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PracticeActivity : BasePracticeActivity
    {
        /// <summary>
        /// Server data for this entry. It stays null until the first successful InitRequestsAsync,
        /// and every later successful load replaces it. The edit checks treat null as "nothing
        /// edited".
        /// </summary>
        PracticeAndAnswerModel model;
        /// <summary>
        /// Entry summary deserialized from the intent. It supplies CalendarId and EntryId for every
        /// request, plus the student name and the read-only practice content.
        /// </summary>
        ClassScoreForPracticeModel csModel;
        /// <summary>
        /// Tag of the upload dialog fragment. Before a new dialog is shown or the fragments are
        /// rebuilt, any fragment found under this tag is removed.
        /// </summary>
        string TAG = typeof(PracticeActivity).FullName;
        ProgressBar progressBar, progressBarSubmitTip, progressBarSubmitFilesTip;
        ScrollView mainScroll;
        RadioButton rbAccept, rbNotAccept;
        LinearLayout llSubmitFileTip, llSubmitTip;



        /// <summary>
        /// Intent extra keys, prefixed with the class name so they stay distinct from other
        /// activities' extras.
        /// </summary>
        public const string SESSION_TITLE = nameof(PracticeActivity) + "." + nameof(SESSION_TITLE);
        public const string CLASS_SCORE_FOR_PRACTICE_MODEL = nameof(PracticeActivity) + "." + nameof(CLASS_SCORE_FOR_PRACTICE_MODEL);
        string SessionTitle;
        WelnenexTextView tvSessionTitle;
        FragmentPractice fragmentPractice, fragmentAnswer, fragmentTip;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // csModel is deserialized before InitWidget and InitRequestsAsync because both read
            // it: InitWidget uses the student name, and InitRequestsAsync uses CalendarId and
            // EntryId.
            SetContentView(Resource.Layout.activity_practice);

            SessionTitle = Intent.GetStringExtra(SESSION_TITLE);
            csModel = JsonConvert.DeserializeObject<ClassScoreForPracticeModel>(Intent.GetStringExtra(CLASS_SCORE_FOR_PRACTICE_MODEL));
            // The base class gets a new bundle that carries only the activity title taken from the
            // intent, not savedInstanceState.
            Bundle extras = new Bundle();
            extras.PutString(ACTIVITY_TITLE, Intent.GetStringExtra(ACTIVITY_TITLE));
            base.OnCreate(extras);


            InitWidget();

            InitRequestsAsync();
            // The callback is enabled from the start, so every back press runs BackPressed. The
            // activity closes only through the Finish calls reached from there.
            OnBackPressedDispatcher.AddCallback(this, new HelloBack(true, BackPressed));
        }

        void InitWidget()
        {
            mainScroll = FindViewById<ScrollView>(Resource.Id.scroll);
            progressBar = FindViewById<ProgressBar>(Resource.Id.pg);
            progressBarSubmitTip = FindViewById<ProgressBar>(Resource.Id.progressBarSubmitTip);
            progressBarSubmitFilesTip = FindViewById<ProgressBar>(Resource.Id.progressBarSubmitFilesTip);
           
            // Both submit spinners are tinted white, presumably so they stand out against their
            // buttons' backgrounds.
            progressBarSubmitTip.IndeterminateTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White);
            progressBarSubmitFilesTip.IndeterminateTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White);


            rbAccept = FindViewById<RadioButton>(Resource.Id.rbAccept);
            rbNotAccept = FindViewById<RadioButton>(Resource.Id.rbNotAccept);
            tvSessionTitle = FindViewById<WelnenexTextView>(Resource.Id.tvSessionTitle);
            tvSessionTitle.Text = SessionTitle;
            WelnenexTextView tvStudentFullName = FindViewById<WelnenexTextView>(Resource.Id.tvStudentFullName);
            // The localized label and the student's name are joined with one space.
            tvStudentFullName.Text = GetString(Resource.String.practice_for_student) + " " + csModel.StudentFullName;

            llSubmitFileTip = FindViewById<LinearLayout>(Resource.Id.llSubmitFileTip);
            llSubmitFileTip.Click += LlSubmitFilesTip_Click;
            llSubmitTip = FindViewById<LinearLayout>(Resource.Id.llSubmitTip);
            llSubmitTip.Click += LlSubmitTip_Click;
        }

        /// <summary>
        /// Sends the teacher's tip text, the accept choice and the tip attachments. Any pending
        /// local files are uploaded first, and the page is reloaded when the server accepts the
        /// tip.
        /// </summary>
        private async void LlSubmitTip_Click(object sender, EventArgs e)
        {
            try
            {
                // Three states: true when "accept" is checked, false when "not accept" is checked,
                // and null when neither radio is selected.
                bool? accepted;
                if (rbAccept.Checked)
                    accepted = true;
                else if (rbNotAccept.Checked)
                    accepted = false;
                else
                    accepted = null;

                var listUpload = new List<UploadFileModel>();
                // GetFragmentResult fills listUpload with the local files that still need
                // uploading and returns the fragment's current text, files and audio.
                FragmentPracticeModel res = fragmentTip.GetFragmentResult(ref listUpload);

                
                var sessionFiles = new List<FileModel>();

                var uploadedFiles = new List<DownloadModel>();
                FragmentDialogUpload fragment = null;
                // The model's tip lists are brought in line with the fragment. The audio list is
                // cleared when the fragment has no audio file, and the file list is cleared only
                // when the fragment reports an empty, non-null list.
                model.TeacherTipFiles = model.TeacherTipFiles ?? new List<FileModel>();
                if (string.IsNullOrEmpty(res.Audio?.File))
                    model.TeacherTipAudios = new List<FileModel>();
                if (res.Files != null && !res.Files.Any())
                    model.TeacherTipFiles = new List<FileModel>();

                // Uploads go through a dialog, and the submit waits for it. If the upload fails, a
                // warning is shown and nothing is sent to the API.
                if (listUpload != null && listUpload.Any())
                {
                    {
                        var ft = SupportFragmentManager.BeginTransaction();
                        var prev = SupportFragmentManager.FindFragmentByTag(TAG);
                        if (prev != null) ft.Remove(prev);

                        // Inside this block, model is a local dialog model that hides the
                        // activity's model field.
                        FragmentDialogUploadModel model = new FragmentDialogUploadModel { Files = listUpload, Title = GetString(Resource.String.uploading_tip), UploadType = UploadTypes.TeacherTip };
                        fragment = FragmentDialogUpload.Instance(model);
                        fragment.CalendarId = csModel.CalendarId;
                        fragment.EntryId = csModel.EntryId;
                        fragment.Show(ft, TAG);

                        var r = await fragment.OnUploadCompleted();
                        if (!r.Success)
                        {
                            Utils.ShowAlert(this, r.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                            return;
                        }
                        if (fragment.ListDownloads != null)
                        {
                            uploadedFiles.AddRange(fragment.ListDownloads);
                            // Each uploaded file becomes a FileModel holding its server URL. An
                            // entry whose key is "voice" is flagged IsVoice.
                            sessionFiles.AddRange(fragment.ListDownloads.Select(x => new FileModel() { File = x.Url, IsVoice= x.Key=="voice" }));
                        }

                        try
                        {
                            // The recorded voice file is renamed in place to the file name of its
                            // uploaded URL. Any exception during the move is swallowed, so a
                            // failed rename never blocks the submit.
                            var voiceFile = listUpload.FirstOrDefault(x => x.Key == "voice");
                            if(voiceFile !=null )
                            File.Move(voiceFile.Src, Path.Combine(Path.GetDirectoryName(voiceFile.Src), Path.GetFileName(fragment.ListDownloads.Single(x=>x.Key=="voice").Url)));
                        }
                        catch { }
                    }
                  
                    listUpload = new List<UploadFileModel>();
                }
               

                // Files already on the model are sent again next to the new uploads. Entries with
                // a null File are skipped, and every audio entry is flagged IsVoice.
                sessionFiles.AddRange(model.TeacherTipFiles.Where(x=>x.File!=null));
                var audios = (model.TeacherTipAudios ?? new List<FileModel>()).Where(x => x.File != null);
                audios.ToList().ForEach(x => { x.IsVoice = true; });
                sessionFiles.AddRange(audios);

                foreach (var item in sessionFiles)
                {
                    if (string.IsNullOrEmpty(item?.File)) continue;
                    if (item.File.StartsWith("http"))//downloaded
                    {
                        int indexStart = item.File.IndexOf("/Files/") + 1;
                        int lengthSubString = item.File.Length - item.File.IndexOf("/Files/") - 1;
                        item.File = item.File.Substring(indexStart, lengthSubString);
                    }
                }

                // The file list is serialized on its own, so Files reaches the API as a JSON
                // string inside the outer JSON body.
                var files = JsonConvert.SerializeObject(sessionFiles);
                var param = new
                {
                    EntryId = csModel.EntryId,
                    CalendarId = csModel.CalendarId,
                    Accepted = accepted,
                    TipText = res.PracticeText,
                    Files = files
                };

                (sender as ViewGroup).Visibility = Android.Views.ViewStates.Gone;
                // While the request runs, the clicked layout is hidden and its spinner is shown.
                // This blocks a second tap on the same button.
                progressBarSubmitTip.Visibility = Android.Views.ViewStates.Visible;
                var dbRes = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/SubmitPracticeTips", Models.RequestTypes.SendDataByDynamic, JsonConvert.SerializeObject(param));
                (sender as ViewGroup).Visibility = Android.Views.ViewStates.Visible;
                progressBarSubmitTip.Visibility = Android.Views.ViewStates.Gone;
                if (dbRes.Success)
                {
                    var sr = JsonConvert.DeserializeObject<BaseResponseModel>(dbRes.Content);
                    if (sr.Success)
                    {
                        ShowAlert(this, sr.Message, Android.SweetAlerts.InteractiveAlertStyle.Success);
                        // After a successful submit the view state is switched back and
                        // InitRequestsAsync rebuilds the fragments and the model from the server.
                        // The edit checks then compare against the saved values.
                        Utils.ShowHideViewWithAnimation(mainScroll, progressBar, false, false, 333);
                        InitRequestsAsync();
                    }
                    else
                    {
                        ShowAlert(this, sr.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                    }
                }
                else if (!dbRes.Online)
                {
                    // A failed transport result is split into two cases: offline, which shows a
                    // fixed message, and any other failure, which shows the result's own message.
                    ShowAlert(this, Resource.String.msg_offline, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                }
                else
                {
                    ShowAlert(this, dbRes.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                }
            }
            catch (Exception ex)
            {
                // Local exceptions are shown with a "local : " prefix, which separates them from
                // server messages, and are also logged.
                ShowAlert(this, "local : " + ex.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                ErrorManager.AddLog(ex);
            }

        }

        /// <summary>
        /// Sends the teacher's per-file notes (TipAnswer) on the student's answer files and answer
        /// audio. Only each item's Id and note are posted.
        /// </summary>
        private async void LlSubmitFilesTip_Click(object sender, EventArgs e)
        {
            try
            {
                var listUpload = new List<UploadFileModel>();
                FragmentPracticeModel res = fragmentAnswer.GetFragmentResult(ref listUpload);

                // Anonymous objects keep the body to Id and TipAnswer. The audio's note is
                // appended after the files' notes.
                var sessionFiles = new List<object>();
                foreach (var item in res.Files)
                    sessionFiles.Add(new { Id = item.Id, TipAnswer = item.TipAnswer });
                if (res.Audio != null)
                    sessionFiles.Add(new { Id = res.Audio.Id, TipAnswer = res.Audio.TipAnswer });

                var param = new
                {
                    EntryId = csModel.EntryId,
                    CalendarId = csModel.CalendarId,
                    Files = sessionFiles,
                };


                (sender as ViewGroup).Visibility = Android.Views.ViewStates.Gone;
                progressBarSubmitFilesTip.Visibility = Android.Views.ViewStates.Visible;
                var dbRes = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/SubmitPracticeFilesTips", Models.RequestTypes.SendDataByDynamic, JsonConvert.SerializeObject(param));
                (sender as ViewGroup).Visibility = Android.Views.ViewStates.Visible;
                progressBarSubmitFilesTip.Visibility = Android.Views.ViewStates.Gone;
                if (dbRes.Success)
                {
                    var sr = JsonConvert.DeserializeObject<BaseResponseModel>(dbRes.Content);
                    if (sr.Success)
                    {
                        // On success the notes are copied into the loaded model so
                        // CheckIsTipFilesEdited stops reporting these edits. Single needs exactly
                        // one matching Id in res.Files for each model file; if that fails it
                        // throws and the catch below shows the local alert.
                        if(model.PracticeAnswerFiles != null)
                        model.PracticeAnswerFiles.ForEach(x => x.TipAnswer = res.Files.Single(y => y.Id == x.Id).TipAnswer);
                        // Only the audio entry whose Id matches the fragment's audio gets the new
                        // note; the other entries keep their own.
                        if(model.PracticeAnswerAudios != null && res.Audio!=null )
                        model.PracticeAnswerAudios.ForEach(x => x.TipAnswer = res.Audio.Id == x.Id ? res.Audio.TipAnswer : x.TipAnswer);
                        ShowAlert(this, sr.Message, Android.SweetAlerts.InteractiveAlertStyle.Success);
                    }
                    else
                    {
                        ShowAlert(this, sr.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                    }

                }
                else if (!dbRes.Online)
                {
                    ShowAlert(this, Resource.String.msg_offline, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                }
                else
                {
                    ShowAlert(this, dbRes.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                }
            }
            catch (Exception ex)
            {
                ShowAlert(this, "local : " + ex.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                ErrorManager.AddLog(ex);
            }

        }
        /// <summary>
        /// The tip section is checked first. If it has unsaved edits, that alert is shown and the
        /// answer notes are not checked. The activity closes directly only when neither section has
        /// changes.
        /// </summary>
        void BackPressed()
        {

            bool isTextChanged = CheckIsTipEdited();
            var title = GetString(Resource.String.title_not_saved);
            if (isTextChanged)
            {
                string msg = GetString(Resource.String.not_saved_tip);
                Utils.Alert.ShowAlert(this, title, msg, Android.SweetAlerts.InteractiveAlertStyle.Info,
                    GetConfirmButtonForEditTip(false), GetCancelButton());
            }
            else
            {
                var isTipFilesChanged = CheckIsTipFilesEdited();
                if (isTipFilesChanged)
                {
                    string msg = GetString(Resource.String.not_saved_tip_files);
                    Utils.Alert.ShowAlert(this, title, msg, Android.SweetAlerts.InteractiveAlertStyle.Info,
                  GetConfirmButtonForEditTip(true), GetCancelButton());
                }
                else
                    this.Finish();
            }

        }

        /// <summary>
        /// Builds the "edit" alert button. It scrolls to the section of the unsaved submit button
        /// and animates that button. isTipFiles selects the answer-notes section; false selects the
        /// tip section.
        /// </summary>
        private Android.SweetAlerts.InteractiveActionButton GetConfirmButtonForEditTip(bool isTipFiles)
        {
            return new Android.SweetAlerts.InteractiveActionButton()
            {
                Title = GetString(Resource.String.edit),
                Action = () =>
                {
                    if (isTipFiles)
                    {
                        // The scroll target is the Y position of the submit layout's third
                        // ancestor, which places the whole section in view rather than just the
                        // button.
                        mainScroll.ScrollTo(0, (int)(llSubmitFileTip.Parent.Parent.Parent as ViewGroup).GetY());
                        ShowNotSavedViewGroup(llSubmitFileTip);
                    }
                    else
                    {
                        mainScroll.ScrollTo(0, (int)(llSubmitTip.Parent.Parent.Parent as ViewGroup).GetY());
                        ShowNotSavedViewGroup(llSubmitTip);
                    }
                    // The action returns true each time; the activity stays open so the changes
                    // can be submitted.
                    return true;
                }
            };
        }

        private void ShowNotSavedViewGroup(LinearLayout llSubmit)
        {
            Utils.Animation.HideShow(llSubmit);
        }

        /// <summary>
        /// The "ignore changes" button closes the activity and drops all unsaved tip and note
        /// edits.
        /// </summary>
        private Android.SweetAlerts.InteractiveActionButton GetCancelButton()
        {
            return new Android.SweetAlerts.InteractiveActionButton()
            {
                Title = GetString(Resource.String.ignore_changes),
                Action = () =>
                {
                    this.Finish();
                    return true;
                }
            };
        }

        /// <summary>
        /// Reports whether the tip fragment or the accept radios differ from the loaded model.
        /// Checks run in order and the first difference returns true. It returns false while the
        /// fragment or the model is missing.
        /// </summary>
        private bool CheckIsTipEdited()
        {
            if (fragmentTip == null || model == null)
                return false;
            var listUpload = new List<UploadFileModel>();
            FragmentPracticeModel res = fragmentTip.GetFragmentResult(ref listUpload);

            // Null text and empty text count as equal.
            if ((res.PracticeText ?? "") != (model.TeacherTip ?? ""))
            {
                return true;
            }

            if (res.FilesChanged)
            {
                return true;
            }

            // Any file picked but not yet uploaded counts as an edit.
            if (listUpload.Any())
            {
                return true;
            }

            if ((model.TeacherTipFiles?.Count ?? 0) != (res.Files?.Count ?? 0))
            {
                return true;
            }


            // A local audio file means a recording that has not been uploaded yet.
            if (!string.IsNullOrEmpty(res.Audio?.LocalFile))
            {
                return true;
            }

            if ((model.TeacherTipAudios?.Count ?? 0) > 0 && res.Audio == null)
            {
                return true;
            }


            if ((model.TeacherTipAudios?.Count ?? 0) == 0 && res.Audio != null)
            {
                return true;
            }

            // A radio checked while the model has no choice is an edit. With a stored choice, only
            // rbAccept is compared. Example: stored false and rbAccept unchecked gives false ==
            // false, so nothing is reported.
            if (model.TeacherTipAccept is null && (rbAccept.Checked || rbNotAccept.Checked))
            {
                return true;
            }

            if (model.TeacherTipAccept is not null && model.TeacherTipAccept != rbAccept.Checked)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reports whether any answer file or the answer audio has a note that differs from the
        /// loaded model. Entries are matched by Id, and null and empty notes count as equal.
        /// </summary>
        private bool CheckIsTipFilesEdited()
        {
            if (fragmentAnswer == null || model == null)
                return false;
            var listUpload = new List<UploadFileModel>();
            FragmentPracticeModel res = fragmentAnswer.GetFragmentResult(ref listUpload);

            var res1 = model.PracticeAnswerFiles?.Any(x => res.Files.Any(y => x.Id == y.Id && (x.TipAnswer ?? "") != (y.TipAnswer ?? ""))) ?? false;
            if (res1)
                return true;

            if (res.Audio != null)
            {
                var res2 = model.PracticeAnswerAudios?.Any(x => res.Audio.Id == x.Id && (x.TipAnswer ?? "") != (res.Audio.TipAnswer ?? "")) ?? false;
                if (res2)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Called again after a submit, and from the retry view while no model is loaded. Each call
        /// replaces the model and the fragments.
        /// </summary>
        async void InitRequestsAsync()
        {

            // One GET for this calendar/entry pair; both ids are formatted into the AppConstant
            // URL template.
            var task1 = HttpClientHelper.RequestWebApiAsync(string.Format(AppConstant.GetPracticeAndAnswer, csModel.CalendarId, csModel.EntryId), Models.RequestTypes.GetData);

          

            Models.Result practice = await task1;

            if (practice.Success)
            {
                var r = JsonConvert.DeserializeObject<OperationResult<PracticeAndAnswerModel>>(practice.Content);
                if (r.Success)
                {
                    // The model is set before InitViews because InitViews reads it to build the
                    // answer and tip fragments.
                    model = r.Data;
                    InitViews();
                }
                else
                {
                    ShowAlert(this, r.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
                }
            }
            else if (!practice.Online)
            {
                // When offline, pending requests are cancelled and the same view switch as
                // GotToOffLineMode is applied. model stays unchanged, so TestIsOnline can retry
                // later.
                BrimevelApp.Instance.CancelPendingRequests();
                BRIMEVEL.AndroidApp.Teacher.Helpers.Utils.ShowHideViewWithAnimation(mainScroll, progressBar, true, false, 333);
            }
            else
            {
                ShowAlert(this, practice.Message, Android.SweetAlerts.InteractiveAlertStyle.Warning);
            }
        }

        protected override void OnDestroy()
        {
            // Each fragment may still be null if the data never loaded, hence the null-conditional
            // calls.
            fragmentPractice?.Destory();
            fragmentAnswer?.Destory();
            fragmentTip?.Destory();
            base.OnDestroy();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Activity results go only to the tip fragment, the only one of the three built
            // editable with AllowAttachFile.
            fragmentTip?.OnActivityResultEvent(requestCode, resultCode, data);

        }

        /// <summary>
        /// Rebuilds all three fragments from csModel and model and restores the accept radios. It
        /// needs model to be non-null.
        /// </summary>
        void InitViews()
        {
            AndroidX.Fragment.App.FragmentTransaction trans;
            FragmentPracticeModel fragmentModel;
            #region fragment Practice

            // Each fragment replaces the one already in its container; the upload dialog tagged
            // with TAG is removed as well.
            trans = this.SupportFragmentManager.BeginTransaction();
            AndroidX.Fragment.App.Fragment prev = this.SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev is object) trans.Remove(prev);

            // The practice comes from the intent's csModel and is read-only. Only PrivatePractice
            // is taken from the server model, and only the first practice audio is shown.
            fragmentModel = new FragmentPracticeModel
            {
                Audio = csModel.PracticeAudios?.FirstOrDefault(),
                Files = csModel.PracticeFiles ?? new List<FileModel>(),
                PracticeText = csModel.Practice,
                ReadOnly = true,
                PrivatePractice = model.PrivatePractice,
            };
            fragmentPractice = FragmentPractice.Instance(fragmentModel, this);
            trans.Replace(Resource.Id.fragmentContainerPractice, fragmentPractice);
            trans.Commit();
            #endregion

            #region fragment Answer

            trans = this.SupportFragmentManager.BeginTransaction();
            prev = this.SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev is object) trans.Remove(prev);

            // The student's answer is read-only, but AllowAddDesc lets the teacher write a note on
            // each file. LlSubmitFilesTip_Click reads those notes back.
            fragmentModel = new FragmentPracticeModel
            {
                Audio = model.PracticeAnswerAudios?.FirstOrDefault(),
                Files = model.PracticeAnswerFiles ?? new List<FileModel>(),
                PracticeText = model.PracticeAnswer,
                ReadOnly = true,
                AllowAddDesc = true,
                Title = csModel.StudentFullName
            };
            fragmentAnswer = FragmentPractice.Instance(fragmentModel, this);
            trans.Replace(Resource.Id.fragmentContainerAnswer, fragmentAnswer);
            trans.Commit();
            #endregion


            #region fragment Tip

            trans = this.SupportFragmentManager.BeginTransaction();
            prev = this.SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev is object) trans.Remove(prev);

            // The tip fragment is the editable one. AllowMultipleFiles follows the server's
            // AllowTecherTipAttachFile flag.
            fragmentModel = new FragmentPracticeModel
            {
                Audio = model.TeacherTipAudios?.FirstOrDefault(),
                Files = model.TeacherTipFiles ?? new List<FileModel>(),
                PracticeText = model.TeacherTip,
                AllowAttachFile = true,
                 AllowMultipleFiles = model.AllowTecherTipAttachFile
                
            };
            fragmentTip = FragmentPractice.Instance(fragmentModel, this);
            trans.Replace(Resource.Id.fragmentContainerTip, fragmentTip);
            trans.Commit();
            #endregion

            // The radios are set only when a choice is stored. With null they keep their current
            // state, so a reload after a submit with neither radio selected leaves them unchanged.
            if (model.TeacherTipAccept != null)
            {
                rbAccept.Checked = (bool)model.TeacherTipAccept;
                rbNotAccept.Checked = !(bool)model.TeacherTipAccept;
            }


            // Shown once all fragment transactions have been committed.
            Utils.ShowHideViewWithAnimation(mainScroll, progressBar, true, false, 333);
        }

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            BRIMEVEL.AndroidApp.Teacher.Helpers.Utils.ShowHideViewWithAnimation(mainScroll, progressBar, true, false, 333);
        }

        /// <summary>
        /// Retries loading only while no model has been loaded yet; a page that has already loaded
        /// is not refetched.
        /// </summary>
        public override void TestIsOnline()
        {
            if (model == null)
                InitRequestsAsync();
        }

        /// <summary>
        /// Adapts the AndroidX back-press callback to a plain Action so that BackPressed can decide
        /// whether to close the activity.
        /// </summary>
        private class HelloBack : OnBackPressedCallback
        {
            Action backAct;
            public HelloBack(bool enabled, Action backAct) : base(enabled)
            {
                this.backAct = backAct;
            }

            public override void HandleOnBackPressed()
            {
                this.backAct();
            }
        }

    }
}
