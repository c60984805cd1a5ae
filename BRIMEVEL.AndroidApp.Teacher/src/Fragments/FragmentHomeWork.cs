/*
 * Shows a dialog for editing a piece of text under a title and subtitle, and hands the edited text
 * to whoever subscribed. Instance serializes the model to JSON into the fragment's arguments, and
 * OnCreate reads it back into Model. OnCreateView then fills the views from Model and wires the OK
 * button to raise Ok_Click. The fragment should be built through Instance, since OnCreate expects
 * the arguments it sets.
 */
using System;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Android.Widget;
using Android.Graphics;
using Android.Text.Style;
using Android.Text;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using Newtonsoft.Json;
using Android.Content;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    /// <summary>
    /// Dialog for editing homework text. The edited text is returned through the Ok_Click event,
    /// and the dialog is dismissed first.
    /// </summary>
    public class FragmentHomeWork : DialogFragment
    {
        private FragmentHomeWorkModel Model;
        /// <summary>
        /// Argument key under which Instance stores the JSON model and OnCreate reads it back.
        /// </summary>
        private static string MODEL = "BRIMEVEL.AndroidApp.Teacher.FragmentHomeWork.Fragments.MODEL";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Arguments is only set by Instance; a fragment made with the bare constructor has
            // none here.
            var mArgs = Arguments;
            var strModel = mArgs.GetString(MODEL);
            Model = JsonConvert.DeserializeObject<FragmentHomeWorkModel>(strModel);
        }
        public static FragmentHomeWork Instance(FragmentHomeWorkModel model)
        {
            var frag = new FragmentHomeWork();
            var args = new Bundle();
            // Keeping the model as a JSON string in the arguments bundle lets Android hand it back
            // to OnCreate when the fragment is recreated.
            args.PutString(MODEL, JsonConvert.SerializeObject(model));
            frag.Arguments = args;
            return frag;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Dialog is only available once the dialog has been created, so window settings are
            // applied here rather than in OnCreate.
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogFragmentScaleAnimation;
            // Example: on a 1080 by 1920 screen the layout becomes 1080 by 960.
            var w = Utils.ScreenWidth(Activity);
            var h = Utils.ScreenHeight(Activity);
            // The dialog fills the screen width and half its height.
            Dialog.Window.SetLayout(w, h / 2);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            var v = inflater.Inflate(Resource.Layout.lyt_fragment_home_work, container, false);
            // If a view lookup or Model access fails, the error is logged and the inflated view is
            // still returned, possibly without texts or the click handler.
            try
            {
                var tvTitle = v.FindViewById<WelnenexTextView>(Resource.Id.title);
                var tvText = v.FindViewById<EditText>(Resource.Id.txtText);
                var btnOk = v.FindViewById(Resource.Id.layOk);

                var txtCountChar = v.FindViewById<WelnenexTextView>(Resource.Id.txtCountChar);
                tvTitle.Text = Model.Title;
                // Subtitle is shown in the character-count view.
                txtCountChar.Text = Model.Subtitle;
                tvText.Text = Model.EditTextValue;
                btnOk.Click += (s, e) =>
                {
                    Dismiss();
                    // Does nothing if nobody subscribed to Ok_Click, as after the dialog is
                    // recreated.
                    Ok_Click?.Invoke(s, new OkClick()
                    {
                        BaseEvent = e,
                        Text = tvText.Text
                    });
                };

            }
            catch (Java.Lang.Exception Ex)
            {
                ErrorManager.AddLog(Ex);
            }
            catch (Exception Ex)
            {
                ErrorManager.AddLog(Ex);
            }
            return v;
        }


        public event EventHandler<OkClick> Ok_Click;
        /// <summary>
        /// Carries the original click arguments plus the text as it was when OK was pressed.
        /// </summary>
        public class OkClick
        {
            public EventArgs BaseEvent { get; set; }
            public string Text { get; set; }
        }
        /// <summary>
        /// Serialized with Newtonsoft, so these property names are the JSON keys stored in the
        /// arguments.
        /// </summary>
        public class FragmentHomeWorkModel
        {
            public string Title { get; set; }
            public string Subtitle { get; set; }
            public string EditTextValue { get; set; }
        }
    }

}
