/*
 * Loads the roll call for one class session from the web API, shows its students in a
 * RecyclerView, and lets the teacher edit attendance, homework text, files and audio, the session
 * description and a deadline, then submit them. OnCreate or Reload sets ec_id and calls
 * InitRequestsAsync, which deserializes the response twice: once into model, the copy that is
 * edited, and once into oldDataModel, a snapshot used to detect changes. Fill_Info then binds
 * model to the adapter and the toolbar. Dialog results are written straight into model.
 * SaveChanges uploads any pending files first, then sends a trimmed student list plus the session
 * fields. The submit icon's Alpha and Visibility serve as a busy flag, checked before saving,
 * before changing session and before editing the description.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using static BRIMEVEL.AndroidApp.Teacher.Fragments.FragmentDialogUpload;
using Exception = Java.Lang.Exception;
using SweetAlerts = Android.SweetAlerts;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class RollcallActivity : BasePracticeActivity
    {
        /// <summary>
        /// Used as the fragment tag for both the practice dialog and the upload dialog, so opening
        /// either one removes any existing fragment found under this tag.
        /// </summary>
        public const string TAG = "BRIMEVEL.AndroidApp.Teacher.Screens.RollcallActivity";
        /// <summary>
        /// Intent extra key for the session id. When the extra is missing, OnCreate reads 0 and
        /// makes no request.
        /// </summary>
        public static string EC_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.RollcallActivity.EC_ID";
        public static string SESSION_TITLE = "BRIMEVEL.AndroidApp.Teacher.Screens.RollcallActivity.SESSION_TITLE";
        RollcallAdapter rollcallAdapter;
        /// <summary>
        /// Working copy bound to the adapter. Homework, description and deadline edits are written
        /// into it, and SaveChanges reads from it.
        /// </summary>
        RollcallModel model;
        /// <summary>
        /// Deserialized separately from the same response, so it is a separate object graph from
        /// model. Set to null after a successful save, which makes IsDataChangedAndNotSave report
        /// no changes.
        /// </summary>
        RollcallModel oldDataModel;
        RecyclerView recycler;
        ProgressBar mainProgressBar;
        /// <summary>
        /// loadedEcId holds the id of the last session whose request succeeded. On a failed reload
        /// it is copied back into ec_id so the id matches the data still on screen.
        /// </summary>
        long ec_id, loadedEcId;
        string sessionTitle;
        //------ ------Widgets------ -------
        WelnenexTextView tvTitle;
        View noDataForm;
        ImageView ivSubmit, ivHomework;
        WelnenexTextView tvSubmit, tvHomework;
        /// <summary>
        /// Set true only in OnCreate before the first request and cleared when a response arrives.
        /// Reload is ignored while it is true.
        /// </summary>
        bool loading;
        FragmentPractice fragmentPractice;
        /// <summary>
        /// Files chosen in the practice dialog that are not uploaded yet. SaveChanges uploads them
        /// and then replaces this with an empty list.
        /// </summary>
        List<UploadFileModel> listUpload;
        /// <summary>
        /// SaveChanges records each uploaded file's URL against its local path here.
        /// </summary>
        Helpers.DB_Helper.Data dbData;
        Button btnPreSession, btnNextSession;
        ViewGroup layoutDeadLine;
        ViewGroup rlDescDefaultPractice;
        ImageView btnClearDeadline;
        //------ ------Methods------ -------
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The layout is set before base.OnCreate. The base receives a new bundle carrying
                // only the screen title; savedInstanceState is not passed on.
                SetContentView(Resource.Layout.Activity_RollCall);
                var bundle = new Bundle();
                bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.rollcall));
                base.OnCreate(bundle);

                dbData = new Helpers.DB_Helper.Data();

                // Falls back to 0 when the extra is absent. The check below then leaves the screen
                // with widgets only and loading still false.
                ec_id = Intent.GetLongExtra(EC_ID, 0);
                sessionTitle = Intent.GetStringExtra(SESSION_TITLE);

                //------ ------Find Views------ -------
                tvTitle = FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvTitle.Text = sessionTitle;

                InitWidgets();

                if (ec_id == 0)
                    return;

                loading = true;
                InitRequestsAsync();
            }
            catch (Exception ex)
            {
                // Two catch clauses are needed because the Exception alias refers to
                // Java.Lang.Exception; the second clause handles .NET exceptions.
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public void Reload(long sessionId, string sessionTitle)
        {
            try
            {
                // Skips the call while the first load has not returned yet.
                if (loading)
                    return;

                // A null recycler means the views were never looked up, so they are found first.
                // Otherwise the screen is put back into its loading look.
                if (recycler == null)
                {
                    InitWidgets();
                }
                else
                {
                    try
                    {
                        // Showing the progress bar and hiding the list, icons and deadline row
                        // makes the screen look as it does during the first load.
                        mainProgressBar.Alpha = 1;
                        mainProgressBar.Visibility = ViewStates.Visible;

                        recycler.Alpha = 0;

                        noDataForm.Alpha = 0;
                        // With ivSubmit at Alpha 0, the Alpha checks in SaveChanges,
                        // CanChangeSession and BtnDesc_Click refuse to act until its Alpha is back
                        // to 1.
                        ivSubmit.Alpha = 0;
                        ivHomework.Alpha = 0;

                        tvSubmit.Alpha = 0;
                        tvHomework.Alpha = 0;

                        layoutDeadLine.Visibility = ViewStates.Gone;
                    }
                    catch
                    {

                    }
                }

                // The navigation buttons pass an empty title here. Fill_Info later replaces it
                // with model.SessionTitle.
                this.sessionTitle = sessionTitle;
                ec_id = sessionId;
                tvTitle.Text = sessionTitle;
                InitRequestsAsync();
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Async void: callers do not wait for it. Exceptions after the await are handled by the
        /// bare catch at the end.
        /// </summary>
        public async void InitRequestsAsync()
        {
            try
            {
                // Hides the default-practice banner so it cannot stay up from the previous session
                // while the new one loads.
                rlDescDefaultPractice.Visibility = ViewStates.Gone;
                // The session id is appended directly to the endpoint path.
                var result = await HttpClientHelper.RequestWebApiAsync(AppConstant.GetStudents_For_RollcallNew + ec_id.ToString(), RequestTypes.GetData, null, null, true, false, false);
                // Cleared on both success and failure of the request, which lets later Reload
                // calls through.
                loading = false;
                if (result.Success)
                {
                    // Deserializing twice gives two independent object graphs. If both fields held
                    // one object, the Equals check in IsDataChangedAndNotSave would always find
                    // them equal.
                    model = Newtonsoft.Json.JsonConvert.DeserializeObject<RollcallModel>(result.Content);
                    oldDataModel = Newtonsoft.Json.JsonConvert.DeserializeObject<RollcallModel>(result.Content);
                    // Recorded even when the model turns out empty or unsuccessful below.
                    loadedEcId = ec_id;
                    // Any of these cases (null model, Success false, null list or empty list)
                    // shows the no-data form and an alert. Dismissing the alert calls Finish and
                    // closes the screen.
                    if (model == null || !model.Success || model.ListRollcallDetailsModel == null || model.ListRollcallDetailsModel.Count == 0)
                    {
                        ivHomework.Visibility = ViewStates.Gone;
                        ivSubmit.Visibility = ViewStates.Gone;
                        Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true, false, 333);
                        // When the server sends a message, the title is empty and the message is
                        // shown alone. Otherwise a generic title and a "no students" text are
                        // used.
                        var title = string.IsNullOrEmpty(model.Message) ? GetString(Resource.String.notification) : "";
                        var msg = string.IsNullOrEmpty(model.Message) ? GetString(Resource.String.rollcall_no_student) : model.Message;
                        Utils.ShowAlert(this, title, msg, SweetAlerts.InteractiveAlertStyle.Warning, () => { Finish(); });
                        return;
                    }

                    // For a future session, the tab host is told and loading stops. When the
                    // screen is not hosted in ClassHomeTabActivity, it carries on and shows the
                    // session normally.
                    if (model.IsFuture)
                    {
                        var tabActivity = Parent as ClassHomeTabActivity;
                        if (tabActivity != null)
                        {
                            tabActivity.IsFuture();
                            return;
                        }
                    }

                    // Gives every row its list position as LocalId, e.g. the third row gets 2.
                    // Doing this in both copies gives the same row the same LocalId in each.
                    model.ListRollcallDetailsModel.ForEach(x => x.LocalId = model.ListRollcallDetailsModel.IndexOf(x));
                    oldDataModel.ListRollcallDetailsModel.ForEach(x => x.LocalId = oldDataModel.ListRollcallDetailsModel.IndexOf(x));

                    ivHomework.Visibility = ViewStates.Visible;
                    ivSubmit.Visibility = ViewStates.Visible;

                    // HasDefaultPractice is read when the 256 ms delay ends, so it reflects
                    // whatever model holds at that moment.
                    new Handler(MainLooper).PostDelayed(() =>
                    {
                        if (model.HasDefaultPractice)
                        {
                            SlideInAndShow(rlDescDefaultPractice);
                        }
                    }, 256L);

                    Fill_Info();
                }
                else
                {
                    // On failure, a previously loaded session is restored: ec_id goes back to
                    // loadedEcId and the old model is bound again.
                    if (model != null)
                    {
                        ec_id = loadedEcId;
                        Fill_Info();
                    }
                    // Offline failures show a fixed no-connection toast. Other failures show the
                    // server's message.
                    if (!result.Online)
                    {
                        Utils.ToastShow(this, Resource.String.msgNoConnection, true);
                        return;
                    }
                    Utils.ToastShow(this, result.Message, true);
                }
            }
            catch
            {
                // Same recovery as a failed response, followed by a generic connection-error
                // toast.
                if (model != null)
                {
                    ec_id = loadedEcId;
                    Fill_Info();
                }
                Utils.ToastShow(this, Resource.String.general_connection_error_message, false);
            }
        }

        private void SlideInAndShow(View view)
        {
            view.Visibility = ViewStates.Visible;
            // Slides the view up from one view-height below its place to 0. If the view has not
            // been laid out yet, Height is 0 and it just appears.
            var animator = ObjectAnimator.OfFloat(view, "translationY", view.Height, 0);
            animator.SetDuration(300);
            animator.Start();
        }

        private void SlideOutAndHide(View view)
        {
            var animator = ObjectAnimator.OfFloat(view, "translationY", 0, view.Height);
            animator.SetDuration(300);
            // Visibility becomes Gone only when the animation ends, so the view stays visible
            // while it slides out.
            animator.AnimationEnd += delegate
            {
                view.Visibility = ViewStates.Gone;
            };
            animator.Start();
        }

        private void Fill_Info()
        {
            try
            {
                // A new adapter is created on every fill, so the list is rebuilt from the current
                // model, including after a failed reload restores the old one.
                rollcallAdapter = new RollcallAdapter(this, model);
                var anim = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_animation_from_right);
                recycler.LayoutAnimation = new LayoutAnimationController(anim);
                recycler.SetAdapter(rollcallAdapter);
                // The server's session title takes priority over any title passed into Reload.
                sessionTitle = model.SessionTitle;
                tvTitle.Text = sessionTitle;
                // Each of these fades in one view while hiding the main progress bar.
                Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false, 333);
                Utils.ShowHideViewWithAnimation(ivHomework, mainProgressBar, true, false, 333);
                Utils.ShowHideViewWithAnimation(ivSubmit, mainProgressBar, true, false, 333);
                Utils.ShowHideViewWithAnimation(FindViewById(Resource.Id.tvSubmit), mainProgressBar, true, false, 333);
                Utils.ShowHideViewWithAnimation(FindViewById(Resource.Id.tvHomework), mainProgressBar, true, false, 333);
                SetHomeworkIcon();
                SetDeadLine();
                // A PreSession or NextSession id of 0 or less means there is no neighbouring
                // session, so that button is disabled.
                btnPreSession.Enabled = model.PreSession > 0;
                btnNextSession.Enabled = model.NextSession > 0;

                (Parent as ClassHomeTabActivity)?.ChangeSession(sessionTitle, ec_id);

            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        private void SetHomeworkIcon()
        {
            // Chooses the notebook-with-pen drawable when the session has practice, and the plain
            // notebook otherwise.
            if (model.SessionHasPractice)
            {
                ivHomework.SetImageResource(Resource.Drawable.notebook_and_pen);
                return;
            }
            ivHomework.SetImageResource(Resource.Drawable.notebook);
        }

        private void InitWidgets()
        {
            try
            {
                noDataForm = FindViewById(Resource.Id.noData);
                mainProgressBar = FindViewById<ProgressBar>(Resource.Id.mainProgressBar);
                recycler = FindViewById<RecyclerView>(Resource.Id.recycler);
                // A vertical, non-reversed list of student rows.
                recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));

                ivSubmit = FindViewById<ImageView>(Resource.Id.ivSubmit);
                ivHomework = FindViewById<ImageView>(Resource.Id.ivHomework);
                tvSubmit = FindViewById<WelnenexTextView>(Resource.Id.tvSubmit);
                tvHomework = FindViewById<WelnenexTextView>(Resource.Id.tvHomework);
                ivSubmit.Click += (s, e) =>
                {
                    // The save is posted to run 250 ms after the tap, on the main looper.
                    new Handler(Looper.MainLooper).PostDelayed(() => { SaveChanges(); }, 250);
                };

                btnClearDeadline = FindViewById<ImageView>(Resource.Id.btnClearDeadline);
                btnClearDeadline.Click += BtnClearDeadline_Click;

                ivHomework.Click += IvHomework_Click;
                btnNextSession = FindViewById<Button>(Resource.Id.btnNextSession);
                btnNextSession.Click += BtnNextSession_Click;
                btnPreSession = FindViewById<Button>(Resource.Id.btnPreSession);
                btnPreSession.Click += BtnPreSession_Click;

                // btnDesc opens the session description dialog.
                var ivDesc = FindViewById<Button>(Resource.Id.btnDesc);
                ivDesc.Click += BtnDesc_Click;
                // The deadline icon and the whole deadline row both open the same date picker.
                var ivDeadLine = FindViewById<ImageView>(Resource.Id.ivDeadLine); //Dead Line
                ivDeadLine.Click += IvDeadLine_Click;
                layoutDeadLine = FindViewById<ViewGroup>(Resource.Id.layoutDeadLine); //Dead Line
                layoutDeadLine.Click += IvDeadLine_Click;

                rlDescDefaultPractice = FindViewById<ViewGroup>(Resource.Id.rlDescDefaultPractice);
                var btnEditDescDefaultPractice = FindViewById<Button>(Resource.Id.btnEditDescDefaultPractice);
                // The edit button of the default-practice banner only slides the banner out.
                btnEditDescDefaultPractice.Click += delegate
                {
                    SlideOutAndHide(rlDescDefaultPractice);
                };
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        private void BtnClearDeadline_Click(object sender, EventArgs e)
        {
            // An empty deadline makes SetDeadLine show the bare label and hide the clear button.
            // The empty value is also what SaveChanges sends.
            model.DeadLine = "";
            SetDeadLine();
        }

        private void BtnDesc_Click(object sender, EventArgs e)
        {
            // Editing the description is refused while the submit icon is faded, using the same
            // check as saving.
            if (ivSubmit.Alpha < 1f)
            {
                Utils.ToastShow(this, GetString(Resource.String.msgSessionSaving), true);
                return;
            }
            AndroidX.Fragment.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
            AndroidX.Fragment.App.Fragment prev = SupportFragmentManager.FindFragmentByTag("SessionDesc");
            if (prev != null)
                ft.Remove(prev);

            var f = FragmentHomeWork.Instance(new FragmentHomeWork.FragmentHomeWorkModel
            {
                Title = GetString(Resource.String.class_desc),
                EditTextValue = model.SessionDesc,
                Subtitle = GetString(Resource.String.teacher_class_desc_prompt)
            });

            // The text confirmed with OK is stored only in model.SessionDesc. It reaches the
            // server only when the session is saved.
            f.Show(ft, "STUDENTHOMEWORK");
            f.Ok_Click += (ss, ee) =>
            {
                model.SessionDesc = ee.Text;
            };
        }

        private void BtnPreSession_Click(object sender, EventArgs e)
        {
            // false selects the previous session. CanChangeSession uses the flag to pick which
            // neighbour the "No" button reloads.
            if (CanChangeSession(false))
            {
                Reload(model.PreSession, "");
            }
        }

        private void BtnNextSession_Click(object sender, EventArgs e)
        {
            if (CanChangeSession(true))
            {
                Reload(model.NextSession, "");
            }
        }

        private bool CanChangeSession(bool nextSession)
        {
            // Changing session is refused while the submit icon is faded, e.g. during a reload.
            if (ivSubmit.Alpha < 1f)
            {
                Utils.ToastShow(this, GetString(Resource.String.msgSessionSaving), true);
                return false;
            }

            // When there are unsaved edits, navigation stops here. It happens later only if the
            // user answers "No"; "Yes" saves and stays on the current session.
            if (IsDataChangedAndNotSave())
            {
                var title = GetString(Resource.String.notification);
                var msg = GetString(Resource.String.unSave_session_msg);
                Utils.Alert.ShowAlert(this, title, msg, SweetAlerts.InteractiveAlertStyle.Question, GetConfirmButton(), GetCancelButton(nextSession));
                return false;
            }
            return true;
        }

        private SweetAlerts.InteractiveActionButton GetConfirmButton()
        {
            return new SweetAlerts.InteractiveActionButton()
            {
                Title = GetString(Resource.String.yes),
                Action = () =>
                {
                    // SaveChanges is async void, so this action returns true before the save has
                    // finished.
                    SaveChanges();
                    return true;
                }
            };
        }

        private SweetAlerts.InteractiveActionButton GetCancelButton(bool nextSession)
        {
            return new SweetAlerts.InteractiveActionButton()
            {
                Title = GetString(Resource.String.no),
                Action = () =>
                {
                    // Answering "No" drops the edits by loading the neighbouring session in the
                    // chosen direction.
                    if (nextSession)
                        Reload(model.NextSession, "");
                    else
                        Reload(model.PreSession, "");
                    return true;
                }

            };
        }

        private bool IsDataChangedAndNotSave()
        {
            // A missing snapshot counts as unchanged. That is the case before the first load and
            // after a successful save.
            if (oldDataModel == null)
                return false;
            // The result depends on how RollcallModel defines Equals.
            if (oldDataModel.Equals(model))
                return false;
            return true;
        }

        private void IvHomework_Click(object sender, EventArgs e)
        {
            AndroidX.Fragment.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
            // Removes any fragment already registered under TAG before showing a new practice
            // dialog.
            AndroidX.Fragment.App.Fragment prev = SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev != null)
                ft.Remove(prev);

            var fragmentPracticeModel = new FragmentPracticeModel
            {
                Audio = model.SessionHomeWorkAudios?.FirstOrDefault(),
                Files = model.SessionHomeWorkFiles,
                PracticeText = model.SessionHomeWork,
                ShowDialog = true
            };
            // Parent may not be an IBasePractice, in which case the cast yields null.
            fragmentPractice = FragmentPractice.Instance(fragmentPracticeModel, Parent as IBasePractice);
            fragmentPractice.OnFragmentClosed += Fragment_OnFragmentClosed;
            fragmentPractice.Show(ft, TAG);
        }

        /// <summary>
        /// The parameter model is the dialog's result; this.model is the session model being
        /// edited.
        /// </summary>
        private void Fragment_OnFragmentClosed(FragmentPracticeModel model, List<UploadFileModel> listUpload)
        {
            // Both file lists are replaced with new lists, so a dialog result with no files or no
            // audio leaves empty lists rather than null.
            this.model.SessionHomeWorkFiles = new List<FileModel>();
            if (model.Files?.Any() == true)
                this.model.SessionHomeWorkFiles.AddRange(model.Files);

            this.model.SessionHomeWorkAudios = new List<FileModel>();
            if (model.Audio != null)
                this.model.SessionHomeWorkAudios.Add(model.Audio);

            // Replaced with whatever the dialog returns, possibly null. SaveChanges checks for
            // null before uploading.
            this.listUpload = listUpload;

            this.model.SessionHomeWork = model.PracticeText;
            SetHomeworkIcon();
            SetDeadLine();
        }

        private void SetDeadLine()
        {
            // Without HasDeadLineUpdate, the deadline row is left exactly as it is.
            if (!model.HasDeadLineUpdate)
                return;
            WelnenexTextView tvDeadLine = FindViewById<WelnenexTextView>(Resource.Id.tvDeadLine); //Dead Line
            // The deadline row is shown only for sessions that have practice. Otherwise it is
            // hidden and its text cleared.
            if (model.SessionHasPractice)
            {
                layoutDeadLine.Visibility = ViewStates.Visible;
                if (!string.IsNullOrEmpty(model.DeadLine))
                {
                    // Label, a colon, then the deadline string passed through ToPersianNumber. The
                    // clear button appears only when a deadline is set.
                    tvDeadLine.Text = (GetString(Resource.String.homework_deadline) + ":" + model.DeadLine.ToPersianNumber());
                    btnClearDeadline.Visibility = ViewStates.Visible;
                }
                else
                {
                    tvDeadLine.Text = (GetString(Resource.String.homework_deadline));
                    btnClearDeadline.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                layoutDeadLine.Visibility = ViewStates.Gone;
                tvDeadLine.Text = ("");
            }
        }

        private void IvDeadLine_Click(object sender, EventArgs e)
        {
            VallaDor.DatePicker.PersianDatePicker pd = new VallaDor.DatePicker.PersianDatePicker();
            pd.Font = FontSystem.Get_iran_sans(this);
            // The picker opens on the current deadline when that string passes IsDate. Otherwise
            // it opens on the server date kept in preferences.
            pd.TodayPersianDate = (model.DeadLine.IsDate() ? model.DeadLine : PreferencesManager.ServerDate);
            pd.OnDateSelected += (date) =>
            {
                // The picked date string goes straight into the model and is sent on the next
                // save.
                model.DeadLine = date;
                SetDeadLine();
            };
            pd.ShowDialog(this);
        }

        private async void SaveChanges()
        {
            try
            {
                // Refuses to save while the submit icon is faded (still loading) or hidden (a save
                // is already running).
                if (ivSubmit.Alpha < 1f || ivSubmit.Visibility != ViewStates.Visible)
                {
                    Utils.ToastShow(this, GetString(Resource.String.msgSessionSaving), true);
                    return;
                }
                var progressBar = FindViewById<ProgressBar>(Resource.Id.saveProgressBar);

                // Only Visibility is changed; the check above also looks at it, so a second save
                // (e.g. a second tap within the 250 ms delay) is refused during this request.
                ivSubmit.Visibility = tvSubmit.Visibility = ViewStates.Gone;
                progressBar.Visibility = ViewStates.Visible;

                try
                {
                    var sessionFiles = new List<FileModel>();
                    var uploadedFiles = new List<DownloadModel>();

                    // Pending homework files are uploaded first in a dialog. The save only
                    // continues once the upload reports completion.
                    if (listUpload != null && listUpload.Any())
                    {
                        //------ ------Show Upload File Dialog------ -------
                        AndroidX.Fragment.App.FragmentTransaction ft = SupportFragmentManager.BeginTransaction();
                        var prev = SupportFragmentManager.FindFragmentByTag(TAG);

                        if (prev != null)
                            ft.Remove(prev);

                        var uploadFileModel = new FragmentDialogUploadModel
                        {
                            Files = listUpload,
                            Title = GetString(Resource.String.uploading_message),
                            UploadType = UploadTypes.Practice
                        };

                        // Create and show the dialog.
                        var fragment = FragmentDialogUpload.Instance(uploadFileModel);
                        // The upload dialog is given the current session id.
                        fragment.CalendarId = ec_id;
                        fragment.Show(ft, TAG);

                        var uploadResult = await fragment.OnUploadCompleted();

                        // A failed upload stops the whole save. The finally block below still
                        // restores the submit icon.
                        if (!uploadResult.Success)
                        {
                            Utils.ShowAlert(this, uploadResult.Message, SweetAlerts.InteractiveAlertStyle.Warning);
                            return;
                        }

                        if (fragment.ListDownloads != null)
                        {
                            uploadedFiles.AddRange(fragment.ListDownloads);
                            // Each uploaded entry becomes a FileModel holding its server URL. The
                            // key "voice" marks it as audio.
                            sessionFiles.AddRange(fragment.ListDownloads.Select(x => new FileModel { File = x.Url, IsVoice = x.Key == "voice" }));
                        }

                        try
                        {
                            // Renames the local voice recording to the file name from its uploaded
                            // URL, keeping its folder, e.g. /x/rec.mp3 with URL …/Files/abc.mp3
                            // becomes /x/abc.mp3. Any error here is swallowed.
                            var voiceItem = listUpload.FirstOrDefault(x => x.Key == "voice");
                            if (voiceItem != null)
                            {
                                File.Move(voiceItem.Src, Path.Combine(Path.GetDirectoryName(voiceItem.Src), Path.GetFileName(fragment.ListDownloads.Single(x => x.Key == "voice").Url)));
                            }
                        }
                        catch
                        {

                        }
                        // Emptied so that the next save does not upload the same files again.
                        listUpload = new List<FragmentDialogUpload.UploadFileModel>();

                    }

                    // Each row keeps only HasPractice, HomeWork, Latency, Presence and the
                    // student's EntryId. A null Presence is sent as false.
                    var temp = new List<RollcallDetailsModel>();
                    rollcallAdapter.rollcallModel.ListRollcallDetailsModel.ForEach(x => temp.Add(new RollcallDetailsModel
                    {
                        HasPractice = x.HasPractice,
                        HomeWork = x.HomeWork,
                        Latency = x.Latency,
                        Presence = new bool?(x.Presence ?? false),
                        Student = new StudentModel
                        {
                            EntryId = x.Student.EntryId
                        }
                    }));

                    // The rows are serialized to a JSON string here. That string is then placed as
                    // one string field inside the request body.
                    var listRollcallDetailsJson = Newtonsoft.Json.JsonConvert.SerializeObject(temp);

                    foreach (var file in model.SessionHomeWorkFiles.Where(x => x.File != null))
                    {
                        sessionFiles.Add((FileModel)file.Clone());
                    }

                    // The audio entries added below are the model's own objects. Setting IsVoice
                    // and trimming File in the loop below therefore also changes them in the
                    // model.
                    var voiceFiles = model.SessionHomeWorkAudios.Where(x => x.File != null);
                    // ToList forces the IsVoice update to run now. AddRange then evaluates the
                    // Where query again.
                    voiceFiles.ToList().ForEach(x => x.IsVoice = true);
                    sessionFiles.AddRange(voiceFiles);

                    foreach (var item in sessionFiles)
                    {
                        if (!string.IsNullOrEmpty(item?.File) && item.File.StartsWith("http"))
                        {
                            var indexStart = item.File.IndexOf("/Files/") + 1;
                            var length = item.File.Length - item.File.IndexOf("/Files/") - 1;
                            item.File = item.File.Substring(indexStart, length);
                        }
                    }
                    var sessionFilesJson = Newtonsoft.Json.JsonConvert.SerializeObject(sessionFiles);
                    // SessionHomeWorkFiles, like ListRollcallDetails, is sent as a JSON string
                    // nested inside this JSON body.
                    var requestBody = Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        ListRollcallDetails = listRollcallDetailsJson,
                        EC_ID = ec_id,
                        SessionHomeWork = model.SessionHomeWork,
                        SessionDesc = model.SessionDesc,
                        DeadLine = model.DeadLine,
                        SessionHomeWorkFiles = sessionFilesJson,
                    });

                    // Runs after the body is built, so these changes affect the model and dbData
                    // but not the request.
                    foreach (var item in uploadedFiles)
                    {
                        dbData.SetValue(item.Url, item.LocalFile, 1);
                        //----------------Change DriveFile Path In Model---------------
                        if (!string.IsNullOrEmpty(item.LocalFile))
                        {
                            // A model entry that has no URL yet but has a matching local file gets
                            // the uploaded URL. Homework files are searched first, then audio.
                            var fileToChange = model.SessionHomeWorkFiles?.Where(x => (x.File ?? "") == ""
                                && (x.LocalFile ?? "") == item.LocalFile)?.FirstOrDefault();

                            if (fileToChange == null)
                            {
                                fileToChange = model.SessionHomeWorkAudios?.Where(x => (x.File ?? "") == ""
                                && (x.LocalFile ?? "") == item.LocalFile)?.FirstOrDefault();
                            }
                            if (fileToChange != null)
                            {
                                fileToChange.File = item.Url;
                            }
                        }

                    }

                    var result = await HttpClientHelper.RequestWebApiAsync(AppConstant.SetRollcallBranchNew, RequestTypes.SendDataByDynamic, requestBody);

                    if (result.Success)
                    {

                        // The snapshot is cleared as soon as the HTTP call succeeds, before the
                        // server's result flag is checked.
                        oldDataModel = null;
                        var r = Newtonsoft.Json.JsonConvert.DeserializeObject<DataBaseResult>(result.Content);
                        // The server's own result flag decides between the success and error
                        // paths.
                        if (r.Result)
                        {
                            // Marks every row as having a roll call and redraws the list.
                            RefreshRollcall();
                            // When no scores exist and the session asks for scores after roll
                            // call, the user is offered the score tab. This path returns without
                            // reloading.
                            if (!model.ExistsScoreDetail && model.QuestionEnterScoreAfterRollcall)
                            {
                                var msg2 = GetString(Resource.String.confirm_enter_score_msg);
                                Utils.Alert.ShowAlert(this, GetString(Resource.String.rollcall_done_message), msg2, SweetAlerts.InteractiveAlertStyle.Success, new SweetAlerts.InteractiveActionButton() { Title = GetString(Resource.String.go), Action = () => { try { ClassHomeTabActivity tabsActivity = ((ClassHomeTabActivity)(Parent)); tabsActivity.GoToTabIndex(ClassHomeTabActivity.Tabs.ClassScore); } catch { } return true; } }, new SweetAlerts.InteractiveActionButton() { Title = GetString(Resource.String.no) });
                                return;
                            }
                            Utils.ShowAlert(this, GetString(Resource.String.rollcall_done_message), SweetAlerts.InteractiveAlertStyle.Success);
                            // Reloads the saved session from the server, which also rebuilds the
                            // snapshot.
                            Reload(ec_id, sessionTitle);
                            return;
                        }
                        else
                        {
                            var msg2 = string.IsNullOrEmpty(r.Message) ? GetString(Resource.String.general_error_message) : r.Message;
                            Utils.ShowAlert(this, GetString(Resource.String.error), msg2, SweetAlerts.InteractiveAlertStyle.Warning);
                        }
                    }
                    else
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.error), result.Message, SweetAlerts.InteractiveAlertStyle.Warning);
                    }
                }
                catch
                {
                    //------ ------Error------ -------
                    var title = GetString(Resource.String.internet_problem);
                    // Any exception inside the save pipeline is reported as a connection problem.
                    Utils.ShowAlert(this, title, GetString(Resource.String.general_connection_error_message), SweetAlerts.InteractiveAlertStyle.Warning);
                }
                finally
                {
                    // Runs on every path, including early returns, so the submit icon always comes
                    // back when the save ends.
                    progressBar.Visibility = ViewStates.Gone;
                    ivSubmit.Visibility = tvSubmit.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        private void RefreshRollcall()
        {
            try
            {
                model.ListRollcallDetailsModel.ForEach(x => x.ExistsRollCall = true);
                rollcallAdapter.NotifyDataSetChanged();

            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public override void GotToOffLineMode()
        {
            // Cancels pending requests and reveals the list with whatever model is currently
            // bound.
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false, 333);
        }

        public override void TestIsOnline()
        {
            // When the connection is back, the current session is loaded again.
            InitRequestsAsync();
        }
    }
}
