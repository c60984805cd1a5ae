/*
 * Loads the teacher's current classes from the network and lists them, then lets the teacher pick
 * a skill for a class and opens the student score screen for it. OnCreate sets up the widgets and
 * starts the request. On success, InitViews builds the adapter and wires the class-click and
 * skill-click handlers. TestIsOnline repeats the same request. GotToOffLineMode cancels pending
 * requests and swaps the progress bar for the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;

using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class CurrentClassActivity : BaseActivity
    {
        /// <summary>
        /// Used as the fragment tag for the skill dialog, so an earlier dialog can be found and
        /// removed before a new one is shown.
        /// </summary>
        private readonly string TAG = "BRIMEVEL.AndroidApp.Teacher.Screens.CurrentClassActivity";

        /// <summary>
        /// Only set after a successful request; it stays null until then.
        /// </summary>
        private List<CurrentClassModel> classes;

        private RecyclerView recycler;
        private ProgressBar progressBar;
        private CurrentClassAdapter adapter;

        public const int MenuId = Resource.Id.act_notation_current_class;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.ac_current_class);

                // The base class gets a new bundle that carries only the title under
                // ACTIVITY_TITLE, not savedInstanceState.
                Bundle bundle = new Bundle();
                bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.act_notation_current_class));
                base.OnCreate(bundle);

                InitWidget();
                // Runs after InitWidget because InitViews, reached from here, needs the recycler
                // already found.
                InitRequestsAsync();
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        #region Methodes

        private void InitWidget()
        {
            try
            {
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
                recycler = FindViewById<RecyclerView>(Resource.Id.recycler);
                recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Also called from TestIsOnline, so each retry replaces the list and builds a new adapter.
        /// On failure only an alert is shown and the progress bar stays as it was.
        /// </summary>
        private async void InitRequestsAsync()
        {
            Models.Result res = await BrimevelApp.Instance.networkOperations.GetCurrentClassAsync();

            if (res.Code == Models.Result.ErrorCode.NoError)
            {
                // Data is untyped on Result and is cast to the list type this request returns.
                classes = (List<CurrentClassModel>)res.Data;
                InitViews();
            }
            else
            {
                Utils.ShowAlert(this, res.GetErrorMsg());
            }
        }

        private void InitViews()
        {
            try
            {
                adapter = new CurrentClassAdapter(this, classes);
                recycler.SetAdapter(adapter);
                // Registered on each new adapter, so each InitViews call wires one handler to its
                // own adapter.
                adapter.OnCurrentClassClick += (CurrentClassModel model) =>
                {
                    try
                    {
                        var transaction = SupportFragmentManager.BeginTransaction();
                        // Removing a dialog still open under the same tag in the same transaction
                        // keeps at most one skill picker on screen.
                        var prev = SupportFragmentManager.FindFragmentByTag(TAG);
                        if (prev != null)
                        {
                            transaction.Remove(prev);
                        }

                        // The picker gets an ordered copy sorted ascending by Pariority, while the
                        // serialized extra below uses model.Skills in its original order.
                        List<SkillScoreModel> skills = model.Skills.OrderBy(x => x.Pariority).ToList();
                        FragmentSelectSkill fragment = FragmentSelectSkill.Instance(skills);
                        fragment.Show(transaction, TAG);
                        // The handler is attached after Show, but the dialog only raises the event
                        // when the user taps a skill.
                        fragment.OnSkillClick += (SkillScoreModel skill) =>
                        {
                            Intent intent = new Intent(this, typeof(StudentSkillScoreActivity));
                            intent.PutExtra(StudentSkillScoreActivity.CLASS_ID, model.ClassId);
                            intent.PutExtra(StudentSkillScoreActivity.CLASS_TITLE, model.ClassTitle);
                            intent.PutExtra(StudentSkillScoreActivity.SKILL_ID, skill.SkillId);
                            intent.PutExtra(StudentSkillScoreActivity.SKILL_TITLE, skill.SkillTitle);
                            intent.PutExtra(StudentSkillScoreActivity.SERIALIZED_SKILLS, JsonConvert.SerializeObject(model.Skills));
                            StartActivity(intent);

                            // The dialog is closed once the next screen has been started.
                            fragment.Dismiss();
                        };
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }

                };

                Utils.ShowHideViewWithAnimation(recycler, progressBar, true, false, 333);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }


        public override void GotToOffLineMode()
        {
            try
            {
                BrimevelApp.Instance.CancelPendingRequests();
                // Uses the same call as InitViews after a load, so leaving for offline mode ends
                // the loading state even without data.
                Utils.ShowHideViewWithAnimation(recycler, progressBar, true, false, 333);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }

        #endregion Methodes



    }
}
