/*
 * Shows a dialog listing skills from which the user picks one. The skill list travels to the
 * dialog as JSON in the fragment's arguments bundle: Instance writes it and OnCreate reads it
 * back. OnCreateView then binds the list to a vertical RecyclerView. Each skill click from
 * SkillsAdapter is passed on through this fragment's own OnSkillClick event. The dialog does not
 * close itself on a pick; only the cancel button dismisses it.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class FragmentSelectSkill : DialogFragment
    {
        /// <summary>
        /// Filled only in OnCreate, from the arguments bundle; it stays null if that read or parse
        /// fails, and the adapter then receives null.
        /// </summary>
        List<SkillScoreModel> skills;
        public event SkillClickEvent OnSkillClick;

        /// <summary>
        /// The list goes into Arguments as a JSON string under the key "LIST" and is not kept as a
        /// field, so it can be restored from the bundle when Android recreates the fragment. If
        /// serialization throws, the error is logged and the fragment is returned without
        /// arguments.
        /// </summary>
        public static FragmentSelectSkill Instance(List<SkillScoreModel> skills)
        {
            FragmentSelectSkill fragment = new FragmentSelectSkill();
            try
            {
                Bundle bundle = new Bundle();
                string _skills = JsonConvert.SerializeObject(skills);
                bundle.PutString("LIST", _skills);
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
                // With no arguments bundle, args is null and this line throws; the exception is
                // logged and skills stays null.
                string _skills = args.GetString("LIST");
                skills = JsonConvert.DeserializeObject<List<SkillScoreModel>>(_skills);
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

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
            // The width is the screen width minus 59, and -2 is Android's WRAP_CONTENT, so the
            // height follows the list's content.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            Android.Views.View view = inflater.Inflate(Resource.Layout.FragmentSelectSkills, container, false);
            try
            {
                RecyclerView rcvskills = view.FindViewById<RecyclerView>(Resource.Id.rcvskills);
                rcvskills.SetLayoutManager(new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false));
                rcvskills.HasFixedSize = true;
                // The last argument is the adapter's optional callback, which this single-pick
                // dialog does not need.
                SkillsAdapter adapter = new SkillsAdapter(this.Context, skills, Resource.Layout.holder_skill, null);

                Android.Views.Animations.Animation controller = Android.Views.Animations.AnimationUtils.LoadAnimation(this.Context, Resource.Animation.layout_animation_from_top_to_bottom);
                // Set layout animation for RecyclerView
                rcvskills.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(controller);
                rcvskills.SetAdapter(adapter);

                Android.Widget.Button btnCancel = view.FindViewById<Android.Widget.Button>(Resource.Id.btnCancel);
                btnCancel.Click += (object s, EventArgs e) => { Dismiss(); };

                // Forwards the adapter's click to subscribers of OnSkillClick. Any exception from
                // the handler is logged rather than thrown, including the one raised when no
                // handler is attached.
                adapter.OnSkillClick += new SkillsAdapter.SkillClickEvent((SkillScoreModel model) =>
                {
                    try { OnSkillClick.Invoke(model); }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (Exception x)
                    {
                        ErrorManager.AddLog(x);
                    }
                });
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

        public delegate void SkillClickEvent(SkillScoreModel skill);
    }
}
