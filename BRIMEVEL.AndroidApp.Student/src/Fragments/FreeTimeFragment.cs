/*
 * Shows one NextSession as a dialog with its times, class title, teacher, date and two practice
 * texts. Instance writes the model both to a static field and, as JSON, into the arguments bundle.
 * OnCreate then rebuilds the static field from that JSON. As a result the bundle, not the object
 * passed in, is what the view is filled from, including after the fragment is recreated. OnResume
 * sets the slide animation and a width slightly narrower than the screen. A close button dismisses
 * the dialog.
 */
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Service.Autofill;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Text;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    public class FreeTimeFragment : DialogFragment
    {
        /// <summary>
        /// Static, so it is shared by all instances. It is reset from this instance's arguments in
        /// OnCreate before the view reads it.
        /// </summary>
        static NextSession Model;

        /// <summary>
        /// The bundle key text is the same as the one used in NextSessionFragment. Each fragment
        /// reads it only from its own arguments.
        /// </summary>
        static string MODEL = "BRIMEVEL.AndroidApp.Student.Fragments.NextSessionFragment.MODEL";

        public static FreeTimeFragment Instance(NextSession model)
        {
            Bundle bundle = new Bundle();
            Model = model;
            var strModel = JsonConvert.SerializeObject(model);
            bundle.PutString(MODEL, strModel);
            var frg = new FreeTimeFragment();
            frg.Arguments = bundle;
            return frg;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = this.Arguments;
            // Replaces the static Model with a copy deserialized from this fragment's arguments.
            // Each dialog therefore shows the session it was created with, even if Instance was
            // called again for another one.
            Model = JsonConvert.DeserializeObject<NextSession>(bundle.GetString(MODEL));
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.slideAnimationDialog;
            // The width is the screen width minus 59, and the height wraps the content. For
            // example, a 1080-wide screen gives a 1021-wide dialog.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, WindowManagerLayoutParams.WrapContent);
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.dialog_siesion_detail, container, false);

            WelnenexTextView Txt_title, Txt_level, Txt_time, Txt_SessionTimeId, Txt_personaluse, Txt_homework, Txt_date;

            Txt_title = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_class);
            Txt_level = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_level);
            Txt_time = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_StartTime);
            // Despite its name, this view receives the session's end time.
            Txt_SessionTimeId = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_EndTime);
            Txt_personaluse = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_personaluse);
            Txt_homework = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_homework);
            Txt_date = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_Date);
            Android.Views.View btn_close = view.FindViewById<Android.Views.View>(Resource.Id.btn_close);

            Txt_time.Text = Model.StartTime;
            Txt_SessionTimeId.Text = Model.EndTime;
            Txt_title.Text = Model.ClassTitle;
            // The level view is filled with the teacher's name.
            Txt_level.Text = Model.Teacher;
            // Builds the date line as the day-of-week title, then one space, then the Persian
            // date.
            Txt_date.Text = Model.DayOfWeekTitle + " " + Model.PersianDate;

            var AlerString = Resources.GetString(Resource.String.no_alert);
            // A null or empty PersonalPractice falls back to the no_alert string, so the homework
            // view is never left blank. The personal-use view below gets Practice with the same
            // fallback.
            Txt_homework.Text = string.IsNullOrEmpty(Model.PersonalPractice) ? AlerString : Model.PersonalPractice;
            Txt_personaluse.Text = string.IsNullOrEmpty(Model.Practice) ? AlerString : Model.Practice;
            // The handler is attached to the button in the newly inflated view, so each view gets
            // exactly one handler.
            btn_close.Click += delegate
            {
                this.Dismiss();
            };

            return view;
        }
    }
}
