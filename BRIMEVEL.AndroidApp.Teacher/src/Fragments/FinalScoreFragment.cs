/*
 * Dialog where a teacher reviews a student's per-skill scores, sees the computed grade and total,
 * optionally writes a description and sets whether the student can continue, then confirms.
 * Instance serializes the models into the fragment arguments as JSON, OnCreate restores them, and
 * OnCreateView builds the list through FinalScoreDetailsAdapter, whose ScoresChanges event
 * recomputes the grade and total. A seek bar edits the shared ProgressStep value, which is saved
 * to the settings table on confirm only if it moved. Confirming dismisses the dialog and raises
 * btnOk_Click with the adapter's static list, the description and the switch state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using static BRIMEVEL.AndroidApp.Teacher.Helpers.Utils;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    class FinalScoreFragment : DialogFragment
    {
        /// <summary>
        /// Argument keys are fully qualified to keep them distinct from other keys in the bundle.
        /// </summary>
        const string FULL_NAME = "BRIMEVEL.AndroidApp.Teacher.fragments.FinalScoreFragment.FULL_NAME";
        const string SKILL_SCORE_SEIALIZED = "BRIMEVEL.AndroidApp.Teacher.fragments.FinalScoreFragment.SKILL_SCORE_SEIALIZED";
        const string SCORE_MODEL_SEIALIZED = "BRIMEVEL.AndroidApp.Teacher.fragments.FinalScoreFragment.SCORE_MODEL_SEIALIZED";
        const string TEACHERALLOWSETCANCONTINUE = "BRIMEVEL.AndroidApp.Teacher.fragments.FinalScoreFragment.TEACHERALLOWSETCANCONTINUE";
        const string OPENEDFORFINALSCORE = "BRIMEVEL.AndroidApp.Teacher.fragments.FinalScoreFragment.OPENEDFORFINALSCORE";

        /// <summary>
        /// Both models travel as JSON strings because a Bundle holds only primitive and parcelable
        /// values. teacherAllowSetCanContinue and openedForFinalScore decide which editing controls
        /// appear. If anything throws, for example on a null Student, the exception is logged and
        /// the fragment is returned as built so far.
        /// </summary>
        public static FinalScoreFragment Instance(FinalScoreModel model, ScoreModel score, bool teacherAllowSetCanContinue, bool openedForFinalScore = true)
        {
            FinalScoreFragment fragment = new FinalScoreFragment();
            try
            {
                Bundle bundle = new Bundle();
                bundle.PutString(FULL_NAME, model.Student.FullName);
                var Scores = model.Scores.Where(x => x.MaxScore > 0).ToList();
                string json = JsonConvert.SerializeObject(model);
                string score_json = JsonConvert.SerializeObject(score);
                bundle.PutString(SKILL_SCORE_SEIALIZED, json);
                bundle.PutString(SCORE_MODEL_SEIALIZED, score_json);
                bundle.PutBoolean(TEACHERALLOWSETCANCONTINUE, teacherAllowSetCanContinue);
                bundle.PutBoolean(OPENEDFORFINALSCORE, openedForFinalScore);
                fragment.Arguments = bundle;
            }
            catch (Exception exc)
            {
                ErrorManager.AddLog(exc);
            }
            return fragment;
        }

        public static FinalScoreFragment Instance(FinalScoreModel model, ScoreModel score)
        {
            // Review-only variant: both flags are false, so the description box and the
            // can-continue switch are hidden.
            return Instance(model, score, false, false);
        }
        bool TeacherAllowSetCanContinue;
        bool OpenedForFinalScore;
        WelnenexTextView tvTitle;
        ScoreModel _ScoreModel;
        Button btnOk;
        string fullName;
        FinalScoreModel Model;

        public event EventHandler<FinalScoreFragmentEvent> btnOk_Click;

        /// <summary>
        /// Rebuilds every field from Arguments, which Android keeps across fragment recreation,
        /// unlike values passed through static fields.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Bundle bundle = Arguments;
            fullName = bundle.GetString(FULL_NAME);
            string json = bundle.GetString(SKILL_SCORE_SEIALIZED);
            Model = JsonConvert.DeserializeObject<FinalScoreModel>(json);
            string score_json = bundle.GetString(SCORE_MODEL_SEIALIZED);
            _ScoreModel = JsonConvert.DeserializeObject<ScoreModel>(score_json);
            TeacherAllowSetCanContinue = bundle.GetBoolean(TEACHERALLOWSETCANCONTINUE);
            OpenedForFinalScore = bundle.GetBoolean(OPENEDFORFINALSCORE);
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.menuAnimFadeInOut;
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_dialog_final_score, container, false);
            tvTitle = view.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
            btnOk = view.FindViewById<Button>(Resource.Id.btnOk);
            Button btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
            RecyclerView recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            TextView tvSumScores = view.FindViewById<TextView>(Resource.Id.tvSumScores);
            WelnenexTextView tvGrade = view.FindViewById<WelnenexTextView>(Resource.Id.tvGrade);
            Refractored.Controls.CircleImageView ivScore = view.FindViewById<Refractored.Controls.CircleImageView>(Resource.Id.ivScore);
            EditText etDesc = view.FindViewById<EditText>(Resource.Id.etDesc);
            SwitchCompat switchCanContinue = view.FindViewById<SwitchCompat>(Resource.Id.switchCanContinue);

            // In final-score mode the saved description is prefilled, and the switch is shown only
            // if the teacher may set it; in any other mode both controls are hidden.
            if (OpenedForFinalScore)
            {
                if (!string.IsNullOrEmpty(Model.Student.Desc))
                {
                    etDesc.Text = Model.Student.Desc;
                }

                if (!TeacherAllowSetCanContinue)
                {
                    switchCanContinue.Visibility = ViewStates.Gone;
                }
            }
            else
                switchCanContinue.Visibility = etDesc.Visibility = ViewStates.Gone;

            var sbStep = view.FindViewById<SeekBar>(Resource.Id.sbStep);
            var tvStep = view.FindViewById<TextView>(Resource.Id.tvStep);
            // Setting Min can fail on platform versions without that property, so the failure is
            // ignored; the ProgressChanged handler enforces the lower bound of 1 itself.
            try
            { sbStep.Min = 1; }
            catch { }
            sbStep.Max = 100;
            bool stepChanged = false;
            // The step runs from 1 to 100 and is shown divided by 100 with two decimals, so 37
            // displays as 0.37.
            sbStep.Progress = ProgressStep;

            tvStep.Text = (ProgressStep / 100f).ToString("N2");
            sbStep.ProgressChanged += (s, e) =>
            {
                try
                {
                    var pr = e.Progress;
                    // Progress 0 is pushed back to 1, which fires this handler again with 1.
                    if (pr == 0)
                    {
                        pr = 1;
                        sbStep.Progress = 1;
                    }

                    tvStep.Text = (pr / 100f).ToString("N2");

                    // Written back to the shared value at once; saving it waits for the OK click
                    // and happens only when stepChanged is set.
                    ProgressStep = pr;
                    if (!stepChanged)
                    {
                        stepChanged = true;

                    }
                }
                catch (Exception exc)
                {
                    ErrorManager.AddLog(exc);
                }
            };

            tvTitle.Text = fullName;
            var font = FontSystem.Get_iran_sans(Context);
            btnOk.Typeface = font;
            btnCancel.Typeface = font;
            btnCancel.Click += (s, e) =>
            {
                Dismiss();
            };
            LinearLayoutManager layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.HasFixedSize = true;
            // The adapter gets the full Model.Scores list, including entries with MaxScore 0,
            // which ScoresChanges filters out when computing results.
            FinalScoreDetailsAdapter adapter = new FinalScoreDetailsAdapter(Context, Model.Scores, _ScoreModel.CanChangeSelection);
            var animation = AnimationUtils.LoadAnimation(Context, Resource.Animation.layout_animation_right_to_left);
            recyclerView.LayoutAnimation = new LayoutAnimationController(animation);
            recyclerView.SetAdapter(adapter);

            // Shared by btnOk and the adapter's OkClick event. The event receives
            // FinalScoreDetailsAdapter.list, a static member of the adapter class, rather than
            // Model.Scores.
            EventHandler OkClick = (a, e) =>
            {
                try
                {
                    // The step is saved only if the seek bar moved while this dialog was open.
                    if (stepChanged)
                    {
                        var db = new Database.DB();
                        var setting_progress_step = new Database.Tbl_Settings { SettingsKey = SettingsKeys.ProgressStep, SettingsValue = ProgressStep.ToString() };
                        db.InsertOrReplace(setting_progress_step);
                    }
                    // Text and switch state are read before Dismiss, while the views are still
                    // live.
                    var desc = etDesc.Text;
                    var canContinue = switchCanContinue.Checked;
                    Dismiss();
                    btnOk_Click.Invoke(btnOk, new FinalScoreFragmentEvent
                    {
                        ListSkillScore = FinalScoreDetailsAdapter.list,
                        Desc = desc,
                        CanContinue = canContinue
                    });
                }
                catch (Exception exc)
                {
                    ErrorManager.AddLog(exc);
                }
            };

            adapter.ScoresChanges += (ee) =>
            {
                try
                {
                    // A null list is treated as empty. Skills with MaxScore 0 or less are dropped,
                    // which keeps the divisions below from dividing by zero. If nothing is left,
                    // the display is left unchanged.
                    var sourceItems = new List<SkillScoreModel>(ee ?? new List<SkillScoreModel>());
                    sourceItems = sourceItems.Where(x => x.MaxScore > 0).ToList();
                    if (!sourceItems.Any()) return;
                    // Each skill becomes a percentage of its maximum, and these are averaged:
                    // scores 15/20 and 8/10 give 75 and 80, so 77.5 goes to CalculateGrade.
                    var sum = sourceItems
                       .Average(x => x.SkillScore * 100 / (x.MaxScore));
                    FinalScoreAdapter.CalculateGrade(sum,
                        ivScore,
                        tvGrade, _ScoreModel.PassScore, _ScoreModel.ConScore, _ScoreModel.MaxScore);

                    decimal sumScores;
                    // Percent mode treats SkillScore as a percentage and scales it back to the
                    // skill's range before averaging, so 75 with MaxScore 20 and MinScore 0 gives
                    // 15. Otherwise raw scores are summed, so 15 and 8 give 23.
                    if (_ScoreModel.IsPercently)
                    {
                        sumScores = sourceItems
                       .Average(x => x.SkillScore * (x.MaxScore - x.MinScore) / 100);
                        tvSumScores.Text = sumScores.ToString("N2");
                    }
                    else
                    {
                        sumScores = sourceItems
                       .Sum(x => x.SkillScore);
                        tvSumScores.Text = sumScores.ToString("N2");
                    }
                    // When the switch is shown, the computed total drives it: a passing total
                    // checks and locks it, while a failing one unchecks it and leaves it for the
                    // teacher to turn on.
                    if (switchCanContinue.Visibility == ViewStates.Visible)
                    {
                        switchCanContinue.Checked = SystemicCheckCanContinue(sumScores);
                        switchCanContinue.Enabled = !switchCanContinue.Checked;
                    }
                }
                catch (Exception exc)
                {
                    ErrorManager.AddLog(exc);
                }
            };
            btnOk.Click += OkClick;
            adapter.OkClick += OkClick;

            // A previously saved decision, if any, is applied 59 ms later through the switch's
            // message queue and overrides the switch state at that moment.
            if (switchCanContinue.Visibility == ViewStates.Visible)
            {
                if (Model.Student.CanContinue != null)
                {
                    switchCanContinue.PostDelayed(() =>
                       {
                           switchCanContinue.Checked = Model.Student.CanContinue.Value;
                       }, 59);
                }
            }
            return view;
        }

        /// <summary>
        /// Returns true when the total reaches PassScore or, failing that, ConScore; a threshold of
        /// 0 or less is ignored. With PassScore 12 and ConScore 10, a total of 10.5 passes through
        /// ConScore; with both at 0 the result is always false.
        /// </summary>
        bool SystemicCheckCanContinue(decimal finalScore)
        {
            if (_ScoreModel.PassScore > 0 && finalScore >= _ScoreModel.PassScore)
            {
                return true;
            }
            else if (_ScoreModel.ConScore > 0 && finalScore >= _ScoreModel.ConScore)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Payload of btnOk_Click, holding the adapter's score list, the description and the
        /// can-continue choice.
        /// </summary>
        public class FinalScoreFragmentEvent
        {
            public List<SkillScoreModel> ListSkillScore { get; set; }

            public bool CanContinue { get; set; }
            public string Desc { get; set; }
        }
        /// <summary>
        /// Grading thresholds and mode flags, carried into the dialog as JSON. MaxScore, PassScore
        /// and ConScore go to CalculateGrade, and IsPercently selects how the total is computed.
        /// </summary>
        public class ScoreModel
        {
            public decimal MaxScore { get; set; }
            public decimal ConScore { get; set; }
            public decimal PassScore { get; set; }
            public bool IsPercently { get; set; }

            public bool CanChangeSelection { get; set; }
        }

    }
}
