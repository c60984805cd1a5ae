/*
 * Shows a dialog with a NextSession model's day of week and optional Persian date, its practice
 * and the previous session's practice, plus a close button. Instance serializes the model to JSON
 * in the fragment arguments. OnCreate reads it back, so the dialog can be rebuilt from its
 * arguments. Errors in each step are logged and swallowed.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Exception = System.Exception;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class NextSessionFragment : DialogFragment
    {
        static string MODEL = "BRIMEVEL.AndroidApp.Teacher.Fragments.NextSessionFragment.MODEL";
        /// <summary>
        /// Static, so all instances share one model. The most recently created or recreated dialog
        /// decides what is shown.
        /// </summary>
        static NextSession Model;

        public static NextSessionFragment Instance(NextSession model)
        {
            NextSessionFragment frag = new NextSessionFragment();
            try
            {
              
                Bundle bundle = new Bundle();
                // Assigned here and again in OnCreate, where the copy deserialized from the
                // arguments replaces it.
                Model = model;
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                bundle.PutString(MODEL, json);
                frag.Arguments = bundle;
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                Bundle bundle = this.Arguments;
                string json = bundle.GetString(MODEL);
                // If the arguments or key are missing, the exception is logged and Model keeps
                // whatever value it held before.
                Model = Newtonsoft.Json.JsonConvert.DeserializeObject<NextSession>(json);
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
        #region اندازه دادن به دیالوگ به نسبت صفحه گوشی همچنین یک آنیمیشن برای دیالوگ قرار می دهیم

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.pop_up_animation;
            // The width is the screen width minus 59 and the height wraps the content.
            Dialog.Window.SetLayout(Helpers.Utils.getScreenWidth(Activity) - 59, WindowManagerLayoutParams.WrapContent);
        }
        #endregion

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            View view = inflater.Inflate(Resource.Layout.fragment_next_session, container);
            try
            {

                WelnenexTextView tvDayOfWeek = view.FindViewById<WelnenexTextView>(Resource.Id.tvDayOfWeek);
                WelnenexTextView tvPractice = view.FindViewById<WelnenexTextView>(Resource.Id.tvPractice);
                WelnenexTextView tvPreviousSessionPractice = view.FindViewById<WelnenexTextView>(Resource.Id.tvPreviousSessionPractice);
                var btnClose = view.FindViewById(Resource.Id.btnClose);

                // The date is appended after a space only when present, so an empty date leaves no
                // trailing space.
                tvDayOfWeek.Text = Model.DayOfWeekTitle+(string.IsNullOrEmpty(Model.PersianDate)?"":" "+Model.PersianDate);
                string noData = GetString(Resource.String.NoData);
                // Empty or null practice text is replaced by the localized NoData string, and the
                // same rule applies to the previous session's practice.
                tvPractice.Text = string.IsNullOrEmpty(Model.Practice) ? noData : Model.Practice;
                tvPreviousSessionPractice.Text = string.IsNullOrEmpty(Model.PreviousSessionPractice) ? noData : Model.PreviousSessionPractice;
                btnClose.Click += (s, e) =>
                 {
                     Dismiss();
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
            // The view is returned even when filling it failed partway, so some fields may keep
            // their layout defaults.
            return view;
        }
    }
}
