/*
 * Loads, edits and saves the final scores of every student for one class session. OnCreate reads
 * the session id and titles from the intent, Init_Widgets binds the views, and InitRequestsAsync
 * fetches a ClassScoreModel from the web API. It then aligns each student's skill list with the
 * selected class skills and hands the result to Fill_Info, which builds the list adapter. The
 * master seek bar, the per-student score dialog and the skills dialog all change the one shared
 * classScoreModel in place. SaveChanges copies that model into a new one and posts it as JSON. The
 * host ClassHomeTabActivity, reached through Parent, is cast for tab navigation, rollcall checks
 * and storage access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ClassScoreActivity : BasePracticeActivity
    {
        /// <summary>
        /// Intent extra keys, prefixed with the full type name so they stay distinct from other
        /// activities' extras; callers must use these same keys when starting this screen.
        /// </summary>
        public static string SESSION_ID = $"{typeof(ClassScoreActivity).FullName}.SESSION_ID";
        public static string SESSION_TITLE = $"{typeof(ClassScoreActivity).FullName}.SESSION_TITLE";
        public static string CLASS_TITLE = $"{typeof(ClassScoreActivity).FullName}.CLASS_TITLE";
        /// <summary>
        /// Also used as the fragment tag for the practice dialog in TvShowPractice_Click, so a
        /// reopened dialog replaces the previous one.
        /// </summary>
        public const string TAG = "BRIMEVEL.AndroidApp.Teacher.Screens.ClassScoreActivity";
        private string sessionTitle;
        private string classTitle;
        private ProgressBar mainProgressBar;
        /// <summary>
        /// Shared state for every handler here; it stays null until InitRequestsAsync deserializes
        /// a response, and the adapter, dialogs and SaveChanges all read or mutate this same
        /// instance.
        /// </summary>
        private ClassScoreModel classScoreModel = null;
        private long sessionId;
        private RecyclerView recycler;
        private ImageView ivSubmit;
        private ImageView ivSkills;
        private View noDataForm;
        private WelnenexTextView tvTitle;
        private WelnenexTextView tvSubmit;
        private WelnenexTextView tvSkills;
        /// <summary>
        /// Set true in OnCreate just before the first request and cleared once that request
        /// returns; Reload ignores calls while it is true.
        /// </summary>
        private bool loading;
        private ClassScoreAdapter adapter;
        private WelnenexTextView tvShowPractice;
        private RelativeLayout rlPractice;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The layout is inflated and the extras read before base.OnCreate runs, and base
                // receives a fresh bundle carrying only the screen title instead of
                // savedInstanceState.
                SetContentView(Resource.Layout.activity_class_score);
                // A missing extra yields 0, which is treated below as no session: no request is
                // made and loading stays false.
                sessionId = Intent.GetLongExtra(SESSION_ID, 0);
                sessionTitle = Intent.GetStringExtra(SESSION_TITLE);
                classTitle = Intent.GetStringExtra(CLASS_TITLE);
                var bundle = new Bundle();
                bundle.PutString(BaseActivity.ACTIVITY_TITLE, GetString(Resource.String.final_score));
                base.OnCreate(bundle);

                // Must run before the title is set and before InitRequestsAsync, because both use
                // the view fields it assigns.
                Init_Widgets();
                tvTitle.Text = sessionTitle;

                if (sessionId == 0)
                    return;

                loading = true;
                // Async void and not awaited, so OnCreate returns while the request is still in
                // flight; errors inside it are handled by its own catch.
                InitRequestsAsync();
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Runs on the UI thread after the 250 ms delay set up in Init_Widgets. It builds a
        /// separate copy of classScoreModel so that the percent-mode MaxScore rewrite below never
        /// touches the data still shown on screen.
        /// </summary>
        private async void SaveChanges(View ivSubmit)
        {
            try
            {
                // Reload fades the buttons to alpha 0 until Fill_Info animates them back, so a tap
                // during loading or before any data arrives only shows a hint.
                if (ivSubmit.Alpha < 1 || ivSubmit.Visibility != ViewStates.Visible)
                {
                    Utils.ToastShow(this, GetString((Resource.String.save_button_not_active_hint)), true);
                    return;
                }

                // This is the same pbLoading view that is held in mainProgressBar; it takes the
                // submit button's place while the save runs.
                var progressBar = this.FindViewById<ProgressBar>(Resource.Id.pbLoading);
                ivSubmit.Visibility = ViewStates.Gone;
                tvSubmit.Visibility = ViewStates.Gone;
                progressBar.Visibility = ViewStates.Visible;

                try
                {
                    // Only the fields the server needs are copied; each student is reduced to its
                    // EntryId in the Student field.
                    var model = new ClassScoreModel()
                    {
                        CalendarId = sessionId,
                        IsPercentlyScores = classScoreModel.IsPercentlyScores,
                        ListStudentsScore = new List<StudentsClassScoreModel>(),
                        ClassSkills = new List<SkillScoreModel>(),
                        ExistsRollcall = classScoreModel.ExistsRollcall,
                    };

                    // Each skill is copied field by field into a new SkillScoreModel, so later
                    // changes to the copy do not reach classScoreModel.
                    classScoreModel.ClassSkills.ForEach(x =>
                    {
                        model.ClassSkills.Add(new SkillScoreModel()
                        {
                            ClassSkillId = x.ClassSkillId,
                            MaxScore = x.MaxScore,
                            ScoreType = x.ScoreType,
                            SkillId = x.SkillId,
                            SkillScore = x.SkillScore,
                            TempMaxScore = x.TempMaxScore,
                            IsSelected = x.IsSelected,
                        });
                    });

                    classScoreModel.ListStudentsScore.ForEach(x =>
                    {
                        var scores = new List<SkillScoreModel>();

                        x.ListSkillScore.ForEach(y =>
                        {
                            scores.Add(new SkillScoreModel()
                            {
                                ClassSkillId = y.ClassSkillId,
                                MaxScore = y.MaxScore,
                                ScoreType = y.ScoreType,
                                SkillId = y.SkillId,
                                SkillScore = y.SkillScore,
                                TempMaxScore = y.TempMaxScore,
                                IsSelected = y.IsSelected
                            });
                        });

                        model.ListStudentsScore.Add(new StudentsClassScoreModel()
                        {
                            Score = x.Score,
                            MaxScore = x.MaxScore,
                            ExistsClassScore = x.ExistsClassScore,
                            Student = new StudentModel() { EntryId = x.Student.EntryId },
                            ListSkillScore = scores,
                            Enabled = x.Enabled,
                        });
                    });

                    // In percent mode each student skill is sent with TempMaxScore as its
                    // MaxScore. This happens only in the copy; the class-level ClassSkills list
                    // keeps its MaxScore.
                    if (model.IsPercentlyScores)
                    {
                        model.ListStudentsScore.ForEach(x =>
                        {
                            x.ListSkillScore.ForEach(y =>
                            {
                                y.MaxScore = y.TempMaxScore;
                            });
                        });
                    }

                    // The two lists are serialized to strings first and then embedded as string
                    // properties of the outer object, so the request body carries JSON nested
                    // inside JSON strings.
                    var tempStudentScore = JsonConvert.SerializeObject(model.ListStudentsScore);
                    var tempClassSkills = JsonConvert.SerializeObject(model.ClassSkills);

                    var path = AppConstant.SET_CLASS_SCORE;

                    var data = JsonConvert.SerializeObject(new { JSONTextStudent = tempStudentScore, JSONTextSkill = tempClassSkills, CalendarID = sessionId, IsPercentlyScores = model.IsPercentlyScores });

                    var request = await HttpClientHelper.RequestWebApiAsync(path, RequestTypes.SendDataByDynamic, data);

                    if (request.Success)
                    {
                        var result = JsonConvert.DeserializeObject<DataBaseResult>(request.Content);

                        // The HTTP call can succeed while the server still reports a failure
                        // through DataBaseResult.Result and Message.
                        if (result.Result)
                        {
                            try
                            {
                                Utils.ShowAlert(this, GetString(Resource.String.operation_compelete_successfully), InteractiveAlertStyle.Success, () =>
                                {
                                    try
                                    {
                                        // After the success alert is dismissed, the host tab
                                        // activity is switched back to the educational calendar
                                        // tab.
                                        var parent = (ClassHomeTabActivity)Parent;
                                        parent.GoToTabIndex(ClassHomeTabActivity.Tabs.EducationalCalendar);
                                    }
                                    catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                                    catch (Exception ex) { ErrorManager.AddLog(ex); }
                                });
                            }
                            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                            catch (Exception ex) { ErrorManager.AddLog(ex); }
                        }
                        else
                        {
                            // Falls back to a generic service error text when the server returns
                            // no message.
                            var error = string.IsNullOrEmpty(result.Message) ? GetString(Resource.String.call_sertvice_error_message) : result.Message;
                            Utils.ShowAlert(this, GetString(Resource.String.operation_failed), error, InteractiveAlertStyle.Error);
                        }

                    }
                    else
                        Utils.ShowAlert(this, GetString(Resource.String.operation_failed), request.Message, InteractiveAlertStyle.Error);
                }
                catch
                {
                    // Any exception in building, sending or parsing the request ends here with a
                    // generic failure alert.
                    Utils.ShowAlert(this, GetString(Resource.String.operation_faileda), GetString(Resource.String.a_error_accourred), InteractiveAlertStyle.Error);
                }
                finally
                {
                    // Runs on every path, so the submit button and its label reappear whether the
                    // save succeeded, failed or threw.
                    progressBar.Visibility = ViewStates.Gone;
                    ivSubmit.Visibility = ViewStates.Visible;
                    tvSubmit.Visibility = ViewStates.Visible;
                }
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Switches the screen to another session without recreating the activity. The list and
        /// buttons are faded to alpha 0, so the alpha guards in SaveChanges and IvSkills_Click
        /// reject taps until Fill_Info reveals them again.
        /// </summary>
        public void Reload(long sessionId, string classTitle, string sessionTitle)
        {
            try
            {
                // Skips the call while the first request from OnCreate is still running.
                if (loading)
                    return;

                // The fading is done only when the views have been bound; any failure while fading
                // is ignored so the reload still proceeds.
                if (recycler != null)
                {
                    try
                    {
                        mainProgressBar.Alpha = 1;
                        mainProgressBar.Visibility = ViewStates.Visible;
                        recycler.Alpha = 0;
                        ivSubmit.Alpha = 0;
                        ivSkills.Alpha = 0;
                        tvSubmit.Alpha = 0;
                        tvSkills.Alpha = 0;
                    }
                    catch { }
                }

                if (noDataForm != null)
                    noDataForm.Alpha = 0;

                this.classTitle = classTitle;
                this.sessionId = sessionId;
                this.sessionTitle = sessionTitle;
                this.tvTitle.Text = sessionTitle;
                InitRequestsAsync();
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Async void: callers cannot await it, and every error is handled here. The GET path is
        /// the GET_CLASS_SCORE prefix with the session id appended.
        /// </summary>
        private async void InitRequestsAsync()
        {
            mainProgressBar.Visibility = ViewStates.Visible;
            try
            {
                var path = $@"{AppConstant.GET_CLASS_SCORE}{this.sessionId}";
                var result = await HttpClientHelper.RequestWebApiAsync(path, RequestTypes.GetData);

                // Cleared as soon as the response arrives, before it is checked, so Reload is
                // allowed again even when the result is an error.
                loading = false;

                if (result.Success)
                {
                    classScoreModel = JsonConvert.DeserializeObject<ClassScoreModel>(result.Content);

                    if (classScoreModel == null)
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.con_list_not_valid), InteractiveAlertStyle.Error);
                        return;
                    }

                    // When no rollcall exists, the host tab activity is told and loading stops. If
                    // the activity has no ClassHomeTabActivity parent, execution continues as if a
                    // rollcall existed.
                    if (!classScoreModel.ExistsRollcall)
                    {
                        var parent = this.Parent as ClassHomeTabActivity;
                        if (parent != null)
                        {
                            parent.Not_Exists_Rollcall();
                            return;
                        }
                    }
                    
                    // The alert has no return after it, so loading goes on; only when the user
                    // closes the alert does the host go back to the calendar tab.
                    if (classScoreModel.ClassSkills == null || !classScoreModel.ClassSkills.Any())
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.class_skill_not_found), GetString(Resource.String.please_add_at_least_one_skill), InteractiveAlertStyle.Error, () =>
                        {
                            try
                            {
                                var parent = (ClassHomeTabActivity)Parent;
                                parent.GoToTabIndex(ClassHomeTabActivity.Tabs.EducationalCalendar);
                            }
                            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                            catch (Exception ex) { ErrorManager.AddLog(ex); }
                        });
                    }

                    if (classScoreModel != null && classScoreModel.ListStudentsScore.Count > 0)
                    {
                        ivSubmit.Visibility = ViewStates.Visible;
                        ivSkills.Visibility = ViewStates.Visible;

                        //initial order for save order
                        for (int i = 0; i < classScoreModel.ClassSkills.Count; i++)
                        {
                            classScoreModel.ClassSkills[i].Order = i;
                        }

                        foreach (var student in classScoreModel.ListStudentsScore)
                        {
                            // Students with no skill list get an empty one, so every selected
                            // class skill is added below.
                            student.ListSkillScore = student.ListSkillScore ?? new List<SkillScoreModel>();

                            // Each selected class skill the student lacks is added as an
                            // unselected clone, so it does not count toward the score. A skill the
                            // student already has takes the class skill's Order. For example, with
                            // class skills A, B, C in that order and a student list of C then A,
                            // the orders become 2 and 0, and the sort gives A then C.
                            foreach (var skill in classScoreModel.ClassSkills.Where(x => x.IsSelected))
                            {
                                var scoreSkill = student.ListSkillScore.FirstOrDefault(x => x.SkillId == skill.SkillId);
                                if (scoreSkill == null)
                                {
                                    var temp = skill.Clone() as SkillScoreModel;
                                    temp.IsSelected = false;
                                    student.ListSkillScore.Add(temp);
                                }
                                else
                                {
                                    scoreSkill.Order = skill.Order;
                                }
                            }
                            student.ListSkillScore = student.ListSkillScore.OrderBy(x => x.Order).ToList();
                        }

                        Fill_Info();
                    }
                    else
                    {
                        // With no students, the buttons are hidden and the no-data form replaces
                        // the progress bar.
                        ivSubmit.Visibility = ViewStates.Gone;
                        ivSkills.Visibility = ViewStates.Gone;

                        Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar);
                    }
                }
                else
                {
                    // When the request was made offline and no cached copy exists, the screen
                    // closes instead of staying empty.
                    if (!result.Online)
                    {
                        Utils.ToastShow(this, Resource.String.not_found_in_device_cache, true);
                        Finish();
                    }
                    else
                        Utils.ToastShow(this, result.Message, true);
                }
            }
            catch
            {
                Utils.ToastShow(this, Resource.String.a_error_accourred, true);
                Finish();
            }
        }

        private void Init_Widgets()
        {
            mainProgressBar = FindViewById<ProgressBar>(Resource.Id.pbLoading);
            noDataForm = this.FindViewById(Resource.Id.noDataForm);
            tvTitle = FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
            recycler = FindViewById<RecyclerView>(Resource.Id.recycler);
            // The RecyclerView needs a layout manager before Fill_Info sets an adapter on it.
            recycler.SetLayoutManager(new LinearLayoutManager(this));
            ivSkills = FindViewById<ImageView>(Resource.Id.iv_skills);
            ivSubmit = FindViewById<ImageView>(Resource.Id.iv_submit);
            rlPractice = FindViewById<RelativeLayout>(Resource.Id.rl_practice);
            tvShowPractice = FindViewById<WelnenexTextView>(Resource.Id.tv_showPractice);

            tvShowPractice.Click += TvShowPractice_Click;
            ivSkills.Click += IvSkills_Click;
            // The submit tap waits 250 ms on a thread-pool task, then returns to the UI thread to
            // call SaveChanges with the tapped view.
            ivSubmit.Click += (s, e) => { Task.Run(async () => { await Task.Delay(250); RunOnUiThread(() => { SaveChanges(s as ImageView); }); }); };
            tvSubmit = FindViewById<WelnenexTextView>(Resource.Id.tvSubmit);
            tvSkills = FindViewById<WelnenexTextView>(Resource.Id.tvSkills);
        }

        /// <summary>
        /// Maps a storage permission request code to the host activity's matching access check and
        /// waits synchronously for its task result; any other code returns false.
        /// </summary>
        private bool OnRequestPermissionEvent(int request)
        {
            var parent = (ClassHomeTabActivity)Parent;

            if (request == ReadExternalStoragePermission.REQUEST_READ_EXTERNAL_STORAGE)
                return (parent.GetReadExternalStorageAccess()).Result;

            if (request == ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE)
                return (parent.GetWriteExternalStorageAccess()).Result;

            return false;
        }

        /// <summary>
        /// Called after each load and again by the skills dialog handler; each call stamps the
        /// session info on the model and replaces the adapter with a new one built from the current
        /// classScoreModel.
        /// </summary>
        private void Fill_Info()
        {
            try
            {
                classScoreModel.CalendarId = sessionId;
                classScoreModel.SessionTitle = this.sessionTitle;
                classScoreModel.ClassTitle = this.classTitle;

                adapter = new ClassScoreAdapter(this, classScoreModel);
                adapter.ScoreDetailsClick += Adapter_ScoreDetailsClick;
                // Handles drags on a student's master seek bar. That student's Score becomes the
                // bar's progress, and every one of their skills is set to that percentage of its
                // MaxScore, rounded to 2 places; for example, progress 75 with MaxScore 20 gives
                // 15.
                adapter.MasterSeekBarProgressChanged += (s, e)=> 
                {
                    try
                    {
                        // A tag of 0 marks a change made in code by the score dialog handler,
                        // which has already set the scores, so it is ignored here.
                        if (((int)(s as ProgressBar).Tag) == 0)
                            return;

                        // Single throws if the EntryId matches no student or more than one; the
                        // exception is only logged.
                        var student = classScoreModel.ListStudentsScore.Single(x => x.Student.EntryId == e.EntryId);
                        student.Score = e.BaseEvent.Progress;

                        foreach (var skill in student.ListSkillScore)
                        {
                            skill.SkillScore = Math.Round(((e.BaseEvent.Progress * skill.MaxScore) / 100), 2);
                        }
                    }
                    catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                    catch (Exception ex) { ErrorManager.AddLog(ex); }
                };
                recycler.SetAdapter(adapter);

                // Each view fades in as the shared progress bar is hidden.
                Utils.ShowHideViewWithAnimation(recycler, mainProgressBar);
                Utils.ShowHideViewWithAnimation(ivSubmit, mainProgressBar);
                Utils.ShowHideViewWithAnimation(ivSkills, mainProgressBar);
                Utils.ShowHideViewWithAnimation(tvSubmit, mainProgressBar);
                Utils.ShowHideViewWithAnimation(tvSkills, mainProgressBar);

                // The practice link is shown only when the session has pre-session homework.
                rlPractice.Visibility = classScoreModel.HasPreSessionPractice ? ViewStates.Visible : ViewStates.Gone;
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Shows the pre-session homework as a read-only dialog with its text, its pictures and
        /// only its first audio. Nothing happens before the model is loaded.
        /// </summary>
        private void TvShowPractice_Click(object sender, EventArgs e)
        {
            if (classScoreModel == null)
                return;

            var ft = this.SupportFragmentManager.BeginTransaction();
            var prev = this.SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev != null)
                ft.Remove(prev);

            var model = new FragmentPracticeModel()
            {
                Audio = classScoreModel.PreSessionHomeWorkAudios?.FirstOrDefault(),
                Files = classScoreModel.PreSessionHomeWorkPictures,
                PracticeText = classScoreModel.PreSessionHomeWork,
                ReadOnly = true,
                ShowDialog = true
            };

            // The host activity is passed as the practice handler; a parent that does not
            // implement IBasePractice gives null.
            var fragment = FragmentPractice.Instance(model, Parent as IBasePractice);
            fragment.Show(ft, TAG);
        }

        /// <summary>
        /// Opens the skills picker for the class skills. Its OK handler applies the chosen
        /// selection to every student and to the class list, recomputes scores and rebuilds the
        /// adapter.
        /// </summary>
        private void IvSkills_Click(object sender, EventArgs e)
        {
            try
            {
                // The skills button stays faded until data is shown, so early taps only show a
                // hint.
                if (ivSkills.Alpha < 1)
                {
                    Utils.ToastShow(this, GetString(Resource.String.save_button_not_active_hint), true);
                    return;
                }

                var ft = this.SupportFragmentManager.BeginTransaction();
                var prev = this.SupportFragmentManager.FindFragmentByTag("SKILLS");
                if (prev != null)
                    ft.Remove(prev);

                var fragment = FragmentSkills.Instance(classScoreModel.ClassSkills);
                fragment.Show(ft, "SKILLS");
                fragment.btnOk_Click += (ss, ee) =>
                {
                    try
                    {
                        // At least one skill must stay selected; otherwise the dialog stays open
                        // with a hint.
                        if (!ee.ListSkillScore.Any(x => x.IsSelected))
                        {
                            Utils.ToastShow(this, GetString(Resource.String.select_one_skill), true);
                            return;
                        }

                        foreach (var item in ee.ListSkillScore)
                        {
                            foreach (var student in classScoreModel.ListStudentsScore)
                            {
                                // A student entry is changed only when the student has exactly one
                                // record for the skill. When the skill is selected, the entry
                                // counts only if the student already has a positive score in it;
                                // when it is deselected, the entry is removed.
                                if (student.ListSkillScore.Any(x => x.SkillId == item.SkillId))
                                {
                                    var scoreSkill = student.ListSkillScore.Where(x => x.SkillId == item.SkillId);
                                    if (scoreSkill.Count() == 1)
                                    {
                                        var _scoreSkill = student.ListSkillScore.Single(x => x.SkillId == item.SkillId);
                                        if (item.IsSelected)
                                        {
                                            _scoreSkill.IsSelected = _scoreSkill.SkillScore > 0;
                                        }
                                        else
                                            student.ListSkillScore.Remove(_scoreSkill);
                                        continue;
                                    }
                                    else
                                    {
                                        // A duplicate record stops the whole handler and leaves
                                        // the dialog open.
                                        var message = $"{GetString(Resource.String.skill)}{item.SkillTitle} {GetString(Resource.String.skill_id)} {item.SkillId} {GetString(Resource.String.more_than_one_record)}\r\n{GetString(Resource.String.class_skill_reset_hint)}";
                                        Utils.ShowAlert(this, message, GetString(Resource.String.operation_failed), InteractiveAlertStyle.Error);
                                        return;
                                    }
                                }
                                else
                                {
                                    // A student without this skill gets an unselected copy, so
                                    // their average is unchanged; the score is still recomputed
                                    // from the selected skills.
                                    var tempNewScore = item.Clone() as SkillScoreModel;
                                    tempNewScore.IsSelected = false;
                                    student.ListSkillScore.Add(tempNewScore);
                                    if (student.ListSkillScore.Where(x => x.IsSelected).Any())
                                        student.Score = Math.Round(student.ListSkillScore.Where(x => x.IsSelected).Average(x => (x.SkillScore * 100) / x.MaxScore), 2);
                                    else
                                        student.Score = 0;
                                }
                            }

                            // The class-level list mirrors the choice: an existing skill takes the
                            // new IsSelected flag, and a skill not yet in the list is added as
                            // returned by the dialog.
                            if (classScoreModel.ClassSkills.Any(x => x.SkillId == item.SkillId))
                            {
                                var scoreSkill = classScoreModel.ClassSkills.Where(x => x.SkillId == item.SkillId);
                                if (scoreSkill.Count() == 1)
                                {
                                    var _scoreSkill = classScoreModel.ClassSkills.Single(x => x.SkillId == item.SkillId);
                                    _scoreSkill.IsSelected = item.IsSelected;
                                }
                                else
                                {
                                    var message = $"{GetString(Resource.String.skill)}{item.SkillTitle} {GetString(Resource.String.skill_id)} {item.SkillId} {GetString(Resource.String.more_than_one_record)}\r\n{GetString(Resource.String.class_skill_reset_hint)}";

                                    Utils.ShowAlert(this, message, GetString(Resource.String.operation_failed), InteractiveAlertStyle.Error);
                                    return;
                                }
                            }
                            else
                            {
                                classScoreModel.ClassSkills.Add(item);
                            }

                            // Each score is the mean of selected skills as percentages of
                            // MaxScore, rounded to 2 places; for example, 8 of 10 and 15 of 20
                            // give 80 and 75, so 77.5. A student with no selected skill gets 0.
                            foreach (var student in classScoreModel.ListStudentsScore)
                            {
                                if (student.ListSkillScore.Any(x => x.IsSelected))
                                    student.Score = Math.Round(student.ListSkillScore.Where(x => x.IsSelected).Average(x => (x.SkillScore * 100) / x.MaxScore), 2);
                                else
                                    student.Score = 0;
                            }

                            // Runs once for each returned skill, so the adapter is rebuilt after
                            // every item.
                            Fill_Info();
                        }
                        fragment.Dismiss();
                    }
                    catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                    catch (Exception ex) { ErrorManager.AddLog(ex); }
                };
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Opens the per-student score dialog. The sender is that row's progress bar, which the OK
        /// handler moves to match the new score.
        /// </summary>
        private void Adapter_ScoreDetailsClick(object sender, StudentsClassScoreModel Model)
        {
            try
            {
                // A disabled student shows the reason for being disabled instead of the dialog.
                if (!Model.Enabled)
                {
                    Utils.ShowAlert(this, Model.DisableCause ?? "", GetString(Resource.String.information), InteractiveAlertStyle.Error);
                    return;
                }
                var studentEntryId = Model.Student.EntryId;
                // ToList makes a new list that holds the same skill objects, so edits to those
                // objects in the dialog change the model directly.
                var skills = classScoreModel.ListStudentsScore.Single(x => x.Student.EntryId == studentEntryId).ListSkillScore.ToList();

                if (skills == null || !skills.Any())
                {
                    Utils.ToastShow(this, GetString(Resource.String.student_does_not_have_any_skills), true);
                    return;
                }
                else
                {
                    var ft = this.SupportFragmentManager.BeginTransaction();
                    var prev = this.SupportFragmentManager.FindFragmentByTag("ClassScoreTag");
                    if (prev != null)
                        ft.Remove(prev);

                    var finalScoreModel = new FinalScoreModel()
                    {
                        Scores = skills,
                        Student = Model.Student
                    };

                    // The class-wide score settings go with the student's skills so the dialog can
                    // show them in context, and the user may change which skills are selected.
                    var fragment = FinalScoreFragment.Instance(finalScoreModel, new FinalScoreFragment.ScoreModel()
                    {
                        ConScore = classScoreModel.ConScore,
                        MaxScore = classScoreModel.MaxScore,
                        PassScore = classScoreModel.PassScore,
                        IsPercently = classScoreModel.IsPercentlyScores,
                        CanChangeSelection = true,
                    });
                    fragment.Show(ft, "ClassScoreTag");
                    fragment.btnOk_Click += (ss, ee) =>
                    {
                        try
                        {
                            var student = this.classScoreModel.ListStudentsScore.Single(x => x.Student.EntryId.Equals(Model.Student.EntryId));
                            // The student's skill list is replaced by the one the dialog returns,
                            // and the score is recomputed with the same average of selected skill
                            // percentages as in IvSkills_Click.
                            student.ListSkillScore = ee.ListSkillScore;

                            decimal finalScore = 0;
                            if (ee.ListSkillScore.Where(x => x.IsSelected).Any())
                            {
                                finalScore = Math.Round(ee.ListSkillScore.Where(x => x.IsSelected).Average(x => (x.SkillScore * 100) / x.MaxScore), 2);
                            }

                            (sender as ProgressBar).Tag = 0;
                            (sender as ProgressBar).Progress = (int)finalScore;

                            student.Score = finalScore;

                            (sender as ProgressBar).Tag = 1;
                        }
                        catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                        catch (Exception ex) { ErrorManager.AddLog(ex); }
                    };
                }

            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Going offline cancels every pending request in the app.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
        }
        /// <summary>
        /// Rechecking the connection runs the full load again; it does not check the loading flag
        /// that Reload uses.
        /// </summary>
        public override void TestIsOnline() => InitRequestsAsync();
    }
}
