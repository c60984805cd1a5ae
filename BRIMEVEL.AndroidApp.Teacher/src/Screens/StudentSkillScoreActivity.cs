/*
 * Lets a teacher set every student's score for one skill of a class and send those scores to the
 * server. The class and skill come as intent extras, along with the skill list shown by the picker
 * dialog. InitRequestsAsync loads the class's full score set into fsModel, and InitViews turns it
 * into one row per student for the chosen skill. Seek-bar changes in the adapter are written back
 * into fsModel, and SaveChanges sends only the chosen skill's scores from it. Choosing another
 * skill hides the content, reloads fsModel from the server and rebuilds the list.
 */
using Android.App;
using Android.Content.PM;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Android.SweetAlerts;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Refractored.Controls;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class StudentSkillScoreActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra keys; SERIALIZED_SKILLS holds the JSON list of skills offered by the
        /// picker.
        /// </summary>
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.StudentSkillScoreActivity.CLASS_ID";
        public static string CLASS_TITLE = "BRIMEVEL.AndroidApp.Teacher.Screens.StudentSkillScoreActivity.CLASS_TITLE";
        public static string SKILL_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.StudentSkillScoreActivity.SKILL_ID";
        public static string SKILL_TITLE = "BRIMEVEL.AndroidApp.Teacher.Screens.StudentSkillScoreActivity.SKILL_TITLE";
        public static string SERIALIZED_SKILLS = "BRIMEVEL.AndroidApp.Teacher.Screens.StudentSkillScoreActivity.SERIALIZED_SKILLS";

        /// <summary>
        /// The class's full score set as last loaded from the server; the adapter's seek-bar events
        /// update it in place and SaveChanges sends from it.
        /// </summary>
        private FinalScoreBaseModel fsModel;
        private RecyclerView recycler;
        private ProgressBar mainProgressBar;
        /// <summary>
        /// Skills passed in through the intent; used only to fill the skill picker.
        /// </summary>
        private List<SkillScoreModel> skills;
        private long classId;
        /// <summary>
        /// The skill whose scores are shown and saved; the picker changes it before each reload.
        /// </summary>
        private long skillId;
        private string classTitle;
        private string skillTitle;
        private ImageView ivSubmit;
        private ImageView ivSkills;
        private WelnenexTextView tvSubmit;
        private WelnenexTextView tvSkills;
        private SkillScoreAdapter adapter;
        private WelnenexTextView tvTitle;
        /// <summary>
        /// Fragment tag used to find and remove an existing skill picker before a new one is shown.
        /// </summary>
        private string TAG = "BRIMEVEL.AndroidApp.Teacher.Screens.StudentSkillScoreActivity.TAG";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.activity_student_skill_score);

                Bundle extra = new Bundle();
                classId = Intent.GetLongExtra(CLASS_ID, 0);
                classTitle = Intent.GetStringExtra(CLASS_TITLE);
                skillId = Intent.GetLongExtra(SKILL_ID, 0);
                skillTitle = Intent.GetStringExtra(SKILL_TITLE);
                skills = JsonConvert.DeserializeObject<List<SkillScoreModel>>(Intent.GetStringExtra(SERIALIZED_SKILLS));
                // Screen title is the localized prefix, the class title and the class id, so a
                // class titled Math with id 42 ends in "Math - 42".
                extra.PutString(ACTIVITY_TITLE, GetString(Resource.String.student_skill_score_cls) + " " + classTitle + " - " + classId.ToString());
                base.OnCreate(extra);

                // InitWidget must come first, because tvTitle is set just below and InitViews
                // later uses the same view fields.
                InitWidget();
                InitRequestsAsync();
                tvTitle.Text = skillTitle;
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        private void InitWidget()
        {
            try
            {
                recycler = FindViewById<RecyclerView>(Resource.Id.recycler);
                recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
                mainProgressBar = FindViewById<ProgressBar>(Resource.Id.main_progress_bar);
                tvTitle = FindViewById<WelnenexTextView>(Resource.Id.toolbar_title);
                ivSubmit = FindViewById<ImageView>(Resource.Id.iv_submit);
                tvSubmit = FindViewById<WelnenexTextView>(Resource.Id.tv_submit);
                tvSkills = FindViewById<WelnenexTextView>(Resource.Id.tv_skills);
                ivSkills = FindViewById<ImageView>(Resource.Id.iv_skills);

                // SaveChanges runs 200 ms after the tap, posted to the main looper.
                ivSubmit.Click += (s, e) =>
                {
                    (new Handler(Looper.MainLooper))
                    .PostDelayed(() =>
                    {
                        SaveChanges();
                    }, 200);
                };
                ivSkills.Click += (s, e) =>
                {
                    try
                    {
                        var ft = SupportFragmentManager.BeginTransaction();
                        // Any picker still registered under TAG is removed in the same transaction
                        // that shows the new one, so only one is on screen.
                        var prev = SupportFragmentManager.FindFragmentByTag(TAG);
                        if (prev != null)
                        {
                            ft.Remove(prev);
                        }
                        var fragment = FragmentSelectSkill.Instance(skills);
                        fragment.Show(ft, TAG);
                        // Picking a skill hides the list, buttons and labels by alpha, shows the
                        // main progress bar, switches skillId and reloads, and InitViews later
                        // fades them back in. Edits not yet saved for the previous skill are gone
                        // after this, because the reload replaces fsModel.
                        fragment.OnSkillClick += skill =>
                        {
                            try
                            {
                                mainProgressBar.Visibility = ViewStates.Visible;

                                recycler.Alpha = 0;
                                ivSkills.Alpha = 0;
                                ivSubmit.Alpha = 0;
                                tvSubmit.Alpha = 0;
                                tvSkills.Alpha = 0;
                                tvTitle.Text = skill.SkillTitle;
                                skillId = skill.SkillId;
                                InitRequestsAsync();
                                fragment.Dismiss();
                            }
                            catch (Java.Lang.Exception ex)
                            {
                                ErrorManager.AddLog(ex);
                            }
                            catch (Exception ex) { ErrorManager.AddLog(ex); }
                        };
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (Exception ex) { ErrorManager.AddLog(ex); }
                };
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Sends a GET to GetStudentClassScore with the class id appended, so id 42 adds "42" to
        /// that address. A failed request returns without changing the view. Exceptions while
        /// parsing or building the list are discarded.
        /// </summary>
        private async void InitRequestsAsync()
        {
            Models.Result result = await HttpClientHelper.RequestWebApiAsync(AppConstant.GetStudentClassScore + classId, RequestTypes.GetData, null, null);

            if (result.Success == false)
            {
                return;
            }

            try
            {
                fsModel = JsonConvert.DeserializeObject<FinalScoreBaseModel>(result.Content);
                InitViews();
                return;
            }
            catch { }
        }

        private void InitViews()
        {
            try
            {
                List<StudentsClassScoreModel> model = new List<StudentsClassScoreModel>();
                foreach (FinalScoreModel item in fsModel.FinalScores)
                {
                    // A student with no entry for the current skill gets Score and MaxScore 0
                    // here, which the filter below then drops.
                    SkillScoreModel sscore = item.Scores.FirstOrDefault(x => x.SkillId == skillId);
                    model.Add(new StudentsClassScoreModel()
                    {
                        Student = item.Student,
                        Score = sscore == null ? 0 : sscore.SkillScore,
                        MaxScore = sscore == null ? 0 : sscore.MaxScore
                    });
                }
                // Rows with MaxScore 0 are dropped, so students who lack the skill or whose skill
                // has a zero maximum are not listed. They still stay in fsModel and are included
                // in what SaveChanges sends.
                model = model.Where(x => x.MaxScore != 0).ToList();
                bool hideConScore = false;
                
                this.adapter = null;
                this.adapter = new SkillScoreAdapter(this, model, hideConScore, fsModel.PassScore, fsModel.ConScore, fsModel.MaxScore);
                // Writes each seek-bar change into fsModel, at the current skill's entry of the
                // student with that EntryId. The rows given to the adapter are separate objects,
                // so this is the only path by which edits reach SaveChanges.
                adapter.MasterSeekBarProgressChanged += (entryId, score) =>
                {
                    try
                    {
                        FinalScoreModel scoreModel = fsModel.FinalScores.Where(x => x.Student != null && x.Student.EntryId == entryId).FirstOrDefault();
                        if (scoreModel != null)
                        {
                            SkillScoreModel targetSkill = scoreModel.Scores.Where(x => x.SkillId == skillId).FirstOrDefault();
                            targetSkill.SkillScore = score;
                        }
                    }
                    catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                    catch (Exception ex) { ErrorManager.AddLog(ex); }
                };
                recycler.SetAdapter(adapter);

                // Each view fades in over 333 ms while the main progress bar is hidden; ivSubmit
                // reaching full alpha is what SaveChanges checks for.
                Utils.ShowHideViewWithAnimation(ivSubmit, mainProgressBar, true, false, 333);
                Utils.ShowHideViewWithAnimation(ivSkills, mainProgressBar, true, false, 333);
                Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false, 333);
                Utils.ShowHideViewWithAnimation(tvSubmit, mainProgressBar, true, false, 333);
                Utils.ShowHideViewWithAnimation(tvSkills, mainProgressBar, true, false, 333);
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        private async void SaveChanges()
        {
            try
            {
                // Alpha below 1 means the content has not been shown yet, either still loading or
                // hidden by a skill switch. In that case a toast is shown and nothing is sent.
                if (ivSubmit.Alpha < 1)
                {
                    Utils.ToastShow(this, GetString(Resource.String.msg_noexam), true);
                    return;
                }

                ProgressBar progressBar = FindViewById<ProgressBar>(Resource.Id.secondery_progress_bar);
                ivSubmit.Visibility = ViewStates.Gone;
                tvSubmit.Visibility = ViewStates.Gone;
                progressBar.Visibility = ViewStates.Visible;

                try
                {
                    #region Prepare Request Data
                    // Builds a trimmed copy in which each student carries only EntryId and copies
                    // of their scores for the current skill, so fsModel itself is not altered.
                    var model = new FinalScoreBaseModel() { IsPercentlyScores = fsModel.IsPercentlyScores, FinalScores = new List<FinalScoreModel>() };

                    fsModel.FinalScores.ForEach(x =>
                    {
                        List<SkillScoreModel> scores = new List<SkillScoreModel>();
                        x.Scores.Where(y => y.SkillId == skillId).ToList().ForEach(y =>
                        {
                            scores.Add(new SkillScoreModel()
                            {
                                ClassSkillId = y.ClassSkillId,
                                MaxScore = y.MaxScore,
                                ScoreType = y.ScoreType,
                                SkillId = y.SkillId,
                                SkillScore = y.SkillScore,
                                TempMaxScore = y.TempMaxScore
                            });
                        });

                        model.FinalScores.Add(new FinalScoreModel()
                        {
                            Student = new StudentModel() { EntryId = x.Student.EntryId },
                            Scores = scores
                        });
                    });

                    // For percentage scoring, MaxScore on the copies is replaced by TempMaxScore
                    // before sending.
                    if (model.IsPercentlyScores)
                    {
                        model.FinalScores.ForEach(x =>
                        {
                            x.Scores.ForEach(y =>
                            {
                                y.MaxScore = y.TempMaxScore;
                            });
                        });
                    }

                    string data = JsonConvert.SerializeObject(model);

                    string url = AppConstant.SetStudentClassScore;

                    // finalScoreBaseModel holds the already serialized JSON string, so the payload
                    // nests it as a string value beside selectiveClassId.
                    var requestObject = new { finalScoreBaseModel = data, selectiveClassId = classId };

                    string serializedData = JsonConvert.SerializeObject(requestObject);

                    #endregion

                    var result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.SendDataByDynamic, serializedData, null);

                    // A transport failure shows result.Message. A response with Result false shows
                    // the server's message, or a default one when it is empty, and Result true
                    // shows a success alert.
                    if (result.Success)
                    {
                        string content = result.Content;
                        DataBaseResult finalResult = JsonConvert.DeserializeObject<DataBaseResult>(content);
                        if (finalResult.Result == true)
                        {
                            Utils.ShowAlert(this, GetString(Resource.String.msg_operation_done), InteractiveAlertStyle.Success);
                        }
                        else
                        {
                            string msg = string.IsNullOrEmpty(finalResult.Message) ? GetString(Resource.String.alert_msg_errorsendingdata) : finalResult.Message;
                            Utils.ShowAlert(this, GetString(Resource.String.title_warning), msg, InteractiveAlertStyle.Error);
                        }
                    }
                    else
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.title_warning), result.Message, InteractiveAlertStyle.Error);
                    }
                }
                catch (Exception)
                {
                    // Exceptions while building, sending or parsing end in a generic send-error
                    // alert.
                    string error = GetString(Resource.String.msg_err_senddata);
                    Utils.ShowAlert(this, error,GetString(Resource.String.alert_msg_errorsendingdata), InteractiveAlertStyle.Error);
                }
                finally
                {
                    // The submit button and its label come back and the secondary progress bar
                    // hides, whichever way the request ended.
                    progressBar.Visibility = ViewStates.Gone;
                    ivSubmit.Visibility = ViewStates.Visible;
                    tvSubmit.Visibility = ViewStates.Visible;
                }
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Cancels the app's outstanding requests and shows the list area while hiding the main
        /// progress bar.
        /// </summary>
        public override void GotToOffLineMode()
        {
            try
            {
                BrimevelApp.Instance.CancelPendingRequests();
                Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false, 333);
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        /// <summary>
        /// Repeats the load of the class score set for the current class and skill.
        /// </summary>
        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }
    }
}
