/*
 * Shows a dialog of skills with one checkbox per row and a select-all checkbox, then hands the
 * resulting list back to the caller. Instance keeps only skills whose MaxScore is above zero and
 * stores them as JSON in the arguments. OnCreate deserializes that JSON into listSkillScore, which
 * the adapter and both checkbox handlers then share and change. The select-all checkbox and the
 * row checkboxes keep each other in step through a Tag guard. Pressing OK raises btnOk_Click with
 * the adapter's list but does not dismiss the dialog, so closing it is up to the subscriber.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    class FragmentSkills : DialogFragment
    {
        private Button btnOk;
        private List<SkillScoreModel> listSkillScore;
        /// <summary>
        /// Bundle key under which Instance stores the filtered skill list and OnCreate reads it
        /// back.
        /// </summary>
        private static string SKILL_SCORE_SEIALIZED = "BRIMEVEL.AndroidApp.Teacher.fragments.FinalScoreFragment.SKILL_SCORE_SEIALIZED";

        public event EventHandler<SkillFragmentEvent> btnOk_Click;

        public static FragmentSkills Instance(List<SkillScoreModel> list)
        {
            FragmentSkills fragment = new FragmentSkills();
            try
            {
                Bundle bundle = new Bundle();
                // Skills with a MaxScore of zero or less never reach the dialog. For example,
                // scores of 5, 0 and 3 leave two rows.
                var items = list.Where(x => x.MaxScore > 0).ToList();
                string parsList = JsonConvert.SerializeObject(items);
                bundle.PutString(SKILL_SCORE_SEIALIZED, parsList);
                fragment.Arguments = bundle;
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception x)
            {
                ErrorManager.AddLog(x);
            }
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                Bundle args = Arguments;
                string listSkills = args.GetString(SKILL_SCORE_SEIALIZED);
                listSkillScore = JsonConvert.DeserializeObject<List<SkillScoreModel>>(listSkills);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception x)
            {
                ErrorManager.AddLog(x);
            }
        }

        public class SkillFragmentEvent
        {
            public List<SkillScoreModel> ListSkillScore { set; get; }
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;

            // The dialog gets a fixed size: the screen width minus 59 and the screen height minus
            // 110.
            int height = Utils.ScreenHeight(Activity) - 110;
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, height);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.FragmentSkills, container, false);
            try
            {
                btnOk = view.FindViewById<Button>(Resource.Id.btnOk);
                TextView txtSkillTitle = view.FindViewById<TextView>(Resource.Id.txtSkillTitle);

                Button btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
                var chkSkills = view.FindViewById<CheckBox>(Resource.Id.chkSkills);
                // The Tag works as a guard. A value of 1 means a change came from the user, while
                // -1 means the code is syncing the box and the bulk-select handler must do
                // nothing.
                chkSkills.Tag = 1;

                txtSkillTitle.Text = GetString(Resource.String.SkillTitle);


                // Sets the select-all box to checked exactly when every skill is selected. The Tag
                // is set to -1 around the assignment so that the CheckedChange handler does not
                // select or clear every row in response. On an empty list TrueForAll returns true,
                // so the box starts checked.
                Action act = new Action(() =>
                {
                    try
                    {
                        chkSkills.Tag = -1;
                        chkSkills.Checked = listSkillScore.TrueForAll(x => x.IsSelected);
                        chkSkills.Tag = 1;
                    }
                    catch { }
                });
                // Runs once to set the initial state; at this point the CheckedChange handler is
                // not yet attached.
                act.Invoke();

                RecyclerView rcvSkills = view.FindViewById<RecyclerView>(Resource.Id.rcvSkills);

                var typeface = FontSystem.Get_iran_sans(Context);

                btnOk.Typeface = typeface;
                btnCancel.Typeface = typeface;


                btnCancel.Click += (object s, EventArgs e) => { Dismiss(); };

                rcvSkills.SetLayoutManager(new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false));
                rcvSkills.HasFixedSize = true;
                // act is handed to the adapter so it can run the select-all sync again.
                SkillsAdapter adapter = new SkillsAdapter(Context, listSkillScore, Resource.Layout.holder_skill_multi_select, act);
                Animation controller = AnimationUtils.LoadAnimation(Context, Resource.Animation.layout_animation_from_top_to_bottom);
                // Set layout animation for RecyclerView
                rcvSkills.LayoutAnimation = new LayoutAnimationController(controller);
                rcvSkills.SetAdapter(adapter);

                chkSkills.CheckedChange += (object s, CheckBox.CheckedChangeEventArgs e) =>
                 {
                     try
                     {
                         // Only a user toggle, seen as Tag 1, applies the new state to every skill
                         // and redraws the list.
                         if (chkSkills.Tag.ToInt(-1) == 1)
                         {
                             listSkillScore.ForEach(x => x.IsSelected = e.IsChecked);
                             adapter?.NotifyDataSetChanged();
                         }
                     }
                     catch (Java.Lang.Exception ex)
                     {
                         ErrorManager.AddLog(ex);
                     }
                     catch (Exception x)
                     {
                         ErrorManager.AddLog(x);
                     }
                 };

                btnOk.Click += (object s, EventArgs e) =>
                {
                    try
                    {
                        // An exception from the handler is logged, including the one raised when
                        // no handler is attached.
                        btnOk_Click(btnOk, new SkillFragmentEvent() { ListSkillScore = adapter.listSkills });
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (Exception x)
                    {
                        ErrorManager.AddLog(x);
                    }
                };
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception x)
            {
                ErrorManager.AddLog(x);
            }
            return view;
        }
    }
}
