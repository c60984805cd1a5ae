/*
 * Shows a dialog menu for one EducationalHistory record. It lists subject, teacher, date range and
 * level, plus the final score when ShowScore is set, and offers edit, delete, copy and details
 * actions. Instance serializes the record to JSON in the fragment's arguments, and OnCreate reads
 * it back, so it is available again whenever the fragment is recreated. The host context must
 * implement IEducationalHistoryFragment; OnAttach stores it, and each action dismisses the dialog
 * and hands the tapped view to the host's OnClick.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.EducationalHistory;
using Newtonsoft.Json;
using System;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    public class EducationalHistoryDialogMenuFragment : AndroidX.Fragment.App.DialogFragment
    {
        /// <summary>
        /// Host callback, assigned only in OnAttach.
        /// </summary>
        IEducationalHistoryFragment iEducationalHistoryFragment;

        private EducationalHistory model;

        /// <summary>
        /// Arguments key under which Instance stores the record's JSON and OnCreate reads it.
        /// </summary>
        private static string MODEL = "BRIMEVEL.AndroidApp.Student.fragments.EducationalHistoryDialogMenuFragment.MODEL";

        /// <summary>
        /// Shared handler for the four action views. It is set in the constructor but uses the host
        /// that OnAttach assigns, and OnAttach runs before OnCreateView wires any click.
        /// </summary>
        private event System.EventHandler View_Click;
        public EducationalHistoryDialogMenuFragment()
        {
            View_Click = (object s, System.EventArgs e) =>
            {
                var view = s as View;
                Dismiss();
                // The host gets the clicked view itself, so one callback serves all four actions.
                iEducationalHistoryFragment.OnClick(view);
            };
        }

        /// <summary>
        /// Create the fragment through this method: the bare constructor sets no arguments, and
        /// OnCreate needs the MODEL entry.
        /// </summary>
        public static EducationalHistoryDialogMenuFragment Instance(EducationalHistory model)
        {
            var bundle = new Bundle();
            var item_json = JsonConvert.SerializeObject(model);
            bundle.PutString(MODEL, item_json);
            var fragment = new EducationalHistoryDialogMenuFragment();
            fragment.Arguments = bundle;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = Arguments;
            var item_json = bundle.GetString(MODEL);
            model = JsonConvert.DeserializeObject<EducationalHistory>(item_json);
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.animation2;
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
            // A host without IEducationalHistoryFragment is rejected with a RuntimeException at
            // attach time, not on the first tap.
            if (context is IEducationalHistoryFragment)
            {
                iEducationalHistoryFragment = (IEducationalHistoryFragment)context;
            }
            else
            {
                throw new Java.Lang.RuntimeException("");
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = inflater.Inflate(Resource.Layout.fraq_EducationalHistoryMenu, container, false);
            var tvSubject = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvSubject);
            var tvTeacher = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvTeacher);
            var tvDate = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvDate);
            var tvGroupLevel = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvGroupLevel);
            var tvScore = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvScore);
            var tvEdit = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvEdit);
            var tvDelete = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvDelete);
            var tvCopy = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvCopy);
            var tvDetails = v.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvDetails);
            var vImportance = v.FindViewById(Resource.Id.vImportance);
            var RelScore = v.FindViewById<RelativeLayout>(Resource.Id.RelScore);
            tvEdit.Click += View_Click;
            tvDelete.Click += View_Click;
            tvCopy.Click += View_Click;
            tvDetails.Click += View_Click;
            // When ShowScore is false, the score row is set to Gone, so it takes no space in the
            // layout.
            if (model.ShowScore)
            {
                RelScore.Visibility = ViewStates.Visible;
                tvScore.Text = model.FinalScore;
            }
            else
            {
                RelScore.Visibility = ViewStates.Gone;
            }
            tvSubject.Text = model.CompleteTitle;
            tvTeacher.Text = model.Teacher;
            tvDate.Text = model.FromToDate;
            tvGroupLevel.Text = model.Level;
            // This view only closes the menu; nothing is sent to the host.
            vImportance.Click += (s, e) =>
            {
                Dismiss();
            };
            return v;
        }
    }
}
