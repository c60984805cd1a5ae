/*
 * Shows the final scores of one class as a grid of students, lets the teacher edit each student
 * through a dialog, and sends the edits back to the server. OnCreate reads the class id and title
 * from the intent, builds the widgets and starts the async load. A loaded FinalScoreBaseModel is
 * kept in fsModel, and InitViews builds the adapter from it. The dialog's OK handler writes edits
 * straight into fsModel, and the submit button posts fsModel.FinalScores, then applies the
 * averages the server returns. If the post fails with a network error, the scores are exported
 * locally instead. OnClickStudent and SaveChanges read fsModel, so both expect a load to have
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Models.Requests;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;
using static Android.Views.ViewGroup;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FinalScoreActivity : BaseActivity, FinalScoreAdapter.IFinalScore
    {
        /// <summary>
        /// Intent extra key built from the namespace and class names, giving
        /// "BRIMEVEL.AndroidApp.Teacher.Screens.FinalScoreActivity.CLASS_ID"; CLASS_TITLE is built
        /// the same way.
        /// </summary>
        public static string CLASS_ID = $"{nameof(BRIMEVEL)}.{nameof(AndroidApp)}.{nameof(Teacher)}." +
            $"{nameof(Screens)}.{nameof(FinalScoreActivity)}.{nameof(CLASS_ID).ToUpper()}";

        public static string CLASS_TITLE = $"{nameof(BRIMEVEL)}.{nameof(AndroidApp)}.{nameof(Teacher)}." +
            $"{nameof(Screens)}.{nameof(FinalScoreActivity)}.{nameof(CLASS_TITLE).ToUpper()}";

        public static int REQUEST_CODE_OPEN_FinalScoreActivity = 99;

        /// <summary>
        /// Null until InitRequestsAsync gets a model; TestIsOnline uses that null to decide whether
        /// to reload.
        /// </summary>
        private FinalScoreBaseModel fsModel;
        private RecyclerView recycler;
        private ProgressBar mainProgressBar;
        private long classId;
        private string classTitle;
        private ImageView ivSubmit;
        private FinalScoreAdapter adapter;
        private TextView tvBlink;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before base.OnCreate runs, and the base receives a bundle holding
            // the toolbar title under ACTIVITY_TITLE in place of savedInstanceState.
            SetContentView(Resource.Layout.activity_final_score);

            Bundle toolbarArguments = new Bundle();
            toolbarArguments.PutString(ACTIVITY_TITLE, GetString(Resource.String.final_score));

            base.OnCreate(toolbarArguments);

            // Falls back to 0 when the extra is absent.
            classId = Intent.GetLongExtra(CLASS_ID, default);
            classTitle = Intent.GetStringExtra(CLASS_TITLE);
            WelnenexTextView tvCTitle = FindViewById<WelnenexTextView>(Resource.Id.tvCTitle);
            // Appends the id unless the title already contains its digits: "Math" with id 12 shows
            // "Math-12", while "Math 12" is shown as is.
            tvCTitle.Text = classTitle.Contains(classId.ToString()) ? classTitle : classTitle + "-" + classId;

            InitWidget();
            InitRequestsAsync();
        }

        private void InitWidget()
        {
            try
            {
                mainProgressBar = FindViewById<ProgressBar>(Resource.Id.mainProgressBar);

                recycler = FindViewById<RecyclerView>(Resource.Id.recycler);

                var defaultWidth = (int)Resources.GetDimension(Resource.Dimension.defaultWidth);
                // Integer division sets the column count: a screen width of 1080 with defaultWidth
                // 300 gives 3 columns.
                int countGrid = Utils.ScreenWidth(this) / defaultWidth;
                recycler.SetLayoutManager(new PelvoRoGridLayoutManager(this, countGrid));

                ivSubmit = FindViewById<ImageView>(Resource.Id.ivSubmit);
                ivSubmit.Click += (s, e) =>
                {
                    // Waits 250 ms off the UI thread, then calls SaveChanges on the UI thread,
                    // because it changes views.
                    Task.Run(async () =>
                    {
                        await Task.Delay(250);
                        RunOnUiThread(() =>
                        {
                            SaveChanges();
                        });
                    });
                };

                tvBlink = FindViewById<TextView>(Resource.Id.tvBlink);
                // The blink animation starts before any text is known; InitViews hides the view if
                // the model has no blink text.
                Animation animation = AnimationUtils.LoadAnimation(this, Resource.Animation.blink);
                tvBlink.StartAnimation(animation);
            }
            catch (Java.Lang.Exception e)
            {
                ErrorManager.AddLog(e);
            }
            catch (System.Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }

        /// <summary>
        /// Loads the student entries (IsClass false) for classId. If the response or its Object is
        /// not a FinalScoreBaseModel, it returns with fsModel unchanged and the progress bar still
        /// showing, so TestIsOnline can try again.
        /// </summary>
        private async void InitRequestsAsync()
        {
            var res = await BrimevelApp.Instance.BrimevelRequests.GetFinalScores(new GetFinalScoreRequest()
            {
                IsClass = false,
                Id = classId
            });

            var loadedModel = res?.Object as FinalScoreBaseModel;
            if (loadedModel == null)
                return;
            fsModel = loadedModel;
            InitViews();
        }

        private void InitViews()
        {
            if (string.IsNullOrEmpty(fsModel.BlinkText))
            {
                tvBlink.Visibility = ViewStates.Invisible;
                // Invisible alone would keep the view's space; a height of 0 collapses it.
                tvBlink.SetHeight(0);
            }
            else
            {
                tvBlink.Visibility = ViewStates.Visible;
                tvBlink.Text = fsModel.BlinkText;
            }

            // The activity, which implements FinalScoreAdapter.IFinalScore, is passed to the
            // adapter together with the shared model, so edits made through fsModel are what the
            // adapter displays.
            adapter = new FinalScoreAdapter(this, fsModel);
            Animation controller = AnimationUtils.LoadAnimation(this, Resource.Animation.translate_bottom_to_top);
            recycler.LayoutAnimation = new LayoutAnimationController(controller);
            recycler.SetAdapter(adapter);

            // Both the submit button and the grid replace the progress bar only once data exists.
            Utils.ShowHideViewWithAnimation(ivSubmit, mainProgressBar, true, false);
            Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false);
        }

        private async void SaveChanges()
        {
            // The progress bar covers the grid during the request; the grid comes back after the
            // await whatever the outcome.
            Utils.ShowHideViewWithAnimation(mainProgressBar, recycler);

            var res = await BrimevelApp.Instance.BrimevelRequests.AddFinalScore(fsModel.FinalScores);

            Utils.ShowHideViewWithAnimation(recycler, mainProgressBar);

            if (res.IsSuccess)
            {
                GlideX.Clear(ivSubmit);

                // Expected shape: student entry id mapped to (final score, (TotalPoining,
                // TotalAbsence)). Any other type, or an empty map, leaves local values untouched.
                var newAvgs = res.Object as Dictionary<long, ValueTuple<decimal, ValueTuple<int, int>>>;

                if (newAvgs != null && newAvgs.Count != default(int))
                {
                    // Students missing from the map keep their old values; each matched student
                    // refreshes the whole adapter.
                    fsModel.FinalScores.ToList().ForEach(x =>
                    {
                        if (newAvgs.ContainsKey(x.Student.EntryId.Value))
                        {
                            x.Student.FinalScoreResult = newAvgs[x.Student.EntryId.Value].Item1;
                            x.Student.TotalPoining = newAvgs[x.Student.EntryId.Value].Item2.Item1;
                            x.Student.TotalAbsence = newAvgs[x.Student.EntryId.Value].Item2.Item2;
                            adapter.NotifyDataSetChanged();
                        }
                    });
                }

                Utils.ShowSweetDialog(this, "", GetString(Resource.String.save_succ));
            }
            else
            {
                // Only a network I/O error that carries an exception leads to saving the scores as
                // JSON under HL_FINAL_SCORE. The dialog then reports whether that export worked.
                if (res.GetErrorId() == Constants.NETWORK_IO && res.GetException() != null)
                {
                    var isFound = Utils.ExportJson(this, fsModel.FinalScores, Constants.HL_FINAL_SCORE);
                    Utils.ShowSweetDialog(this, "", GetString(isFound ? Resource.String.offline_data_store_success : Resource.String.offline_data_store_failure));
                }
                else
                {
                    // Any other failure only shows the failure dialog; the edits stay in memory.
                    Utils.ShowSweetDialog(this, "", GetString(Resource.String.save_faild), Constants.SweetAlertDialogStyle.Failure);
                }
            }
        }

        /// <summary>
        /// Drops pending requests and shows the grid in place of the spinner, so loaded data stays
        /// usable offline.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false);
        }

        public override void TestIsOnline()
        {
            // Returning online reloads the class from the server only when nothing was loaded yet,
            // so unsaved edits in fsModel are kept.
            if (fsModel == null)
                InitRequestsAsync();
        }

        public void OnClickStudent(FinalScoreModel model, CircleImageView ivScore, WelnenexTextView tvScore)
        {
            try
            {
                // Any dialog already tagged "FinalScoreTag" is removed in the same transaction, so
                // only one is open at a time.
                var trans = SupportFragmentManager.BeginTransaction();
                var prev = SupportFragmentManager.FindFragmentByTag("FinalScoreTag");
                if (prev != null)
                    trans.Remove(prev);
                var scoreModel = new FinalScoreFragment.ScoreModel()
                {
                    PassScore = fsModel.PassScore,
                    ConScore = fsModel.ConScore,
                    MaxScore = fsModel.MaxScore,
                    IsPercently = fsModel.IsPercentlyScores
                };

                var frg = FinalScoreFragment.Instance(model, scoreModel, fsModel.TeacherAllowSetCanContinue, true);
                frg.Show(trans, "FinalScoreTag");

                // Runs when the dialog's OK is pressed; e carries the edited skill scores,
                // description and CanContinue flag.
                frg.btnOk_Click += (s, e) =>
                {
                    try
                    {
                        // Single throws if no entry, or more than one, has this EntryId. The catch
                        // below logs it and the edit is dropped.
                        var finalScoreModel = fsModel.FinalScores.Single(x => x.Student.EntryId.Equals(model.Student.EntryId));
                        finalScoreModel.Scores = e.ListSkillScore;
                        finalScoreModel.Student.Desc = e.Desc;
                        finalScoreModel.Student.CanContinue = e.CanContinue;

                        // Averages each skill as a percentage: 8 of 10 and 6 of 20 give 80 and 30,
                        // so totalScore is 55. An empty list or a MaxScore of 0 throws here after
                        // the model fields above are already set, so the badge is left as it was.
                        var totalScore = e.ListSkillScore.Average(x => x.SkillScore * 100 / x.MaxScore);
                        // An average of exactly zero hides the score badge rather than showing a
                        // zero grade.
                        if (totalScore == default(decimal))
                        {
                            ivScore.Visibility = ViewStates.Gone;
                            tvScore.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            ivScore.Visibility = ViewStates.Visible;
                            tvScore.Visibility = ViewStates.Visible;

                            if (fsModel.IsPercentlyScores)
                            {
                                FinalScoreAdapter.CalculateGrade(totalScore, ivScore, tvScore, fsModel.PassScore,
                                    fsModel.ConScore, fsModel.MaxScore);
                            }
                            else
                            {
                                // Score mode also passes the raw total, 8 + 6 = 14 in the example
                                // above, alongside the percentage average.
                                FinalScoreAdapter.CalculateGrade(totalScore, ivScore, tvScore, fsModel.PassScore,
                                    fsModel.ConScore, fsModel.MaxScore, e.ListSkillScore.Sum(x => x.SkillScore));
                            }
                        }
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);

                    }
                    catch (System.Exception ex)
                    {
                        ErrorManager.AddLog(ex);

                    }
                };
            }
            catch (Java.Lang.Exception e)
            {
                // Failures while opening the dialog are only logged; no dialog is shown.
                ErrorManager.AddLog(e);
            }
            catch (System.Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }
    }
}
