/*
 * Shows the details of the next class session in a dialog built from a NextSession. Instance
 * serializes the model to JSON in the arguments, and OnCreate deserializes it back into a static
 * field before the view is built. This way a recreated fragment still has its data. OnCreateView
 * fills the labels and swaps empty practice texts for a no_alert message. OnResume applies the
 * slide animation and sizes the window.
 */
using Android.Content;
using Android.OS;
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
    public class NextSessionFragment : DialogFragment
    {
        /// <summary>
        /// Static, so it is shared across instances. OnCreate always overwrites it from this
        /// fragment's own arguments, which keeps the view in step with the bundle.
        /// </summary>
        static NextSession Model;

        static string MODEL = "BRIMEVEL.AndroidApp.Student.Fragments.NextSessionFragment.MODEL";

        public static NextSessionFragment Instance(NextSession model)
        {
            Bundle bundle = new Bundle();
            Model = model;
            var strModel = JsonConvert.SerializeObject(model);
            bundle.PutString(MODEL, strModel);
            var frg = new NextSessionFragment();
            frg.Arguments = bundle;
            return frg;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = this.Arguments;
            // Throws if Arguments is null, so the fragment must be created through Instance, which
            // always attaches the bundle.
            Model = JsonConvert.DeserializeObject<NextSession>(bundle.GetString(MODEL));
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.slideAnimationDialog;
            // Leaves 59 units of horizontal margin around the dialog. For example, a screen 720
            // wide gives a dialog width of 661. The height follows the content.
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
            // This view shows EndTime even though its variable name suggests an id.
            Txt_SessionTimeId = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_EndTime);
            Txt_personaluse = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_personaluse);
            Txt_homework = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_homework);
            Txt_date = view.FindViewById<WelnenexTextView>(Resource.Id.Txt_Date);
            Android.Views.View btn_close = view.FindViewById<Android.Views.View>(Resource.Id.btn_close);

            Txt_time.Text = Model.StartTime;
            Txt_SessionTimeId.Text = Model.EndTime;
            Txt_title.Text = Model.ClassTitle;
            Txt_level.Text = Model.Teacher;
            // The day-of-week title and the Persian date are joined with one space.
            Txt_date.Text = Model.DayOfWeekTitle + " " + Model.PersianDate;

            // Loaded once and reused as the fallback for both practice texts below when they are
            // null or empty.
            var AlerString = Resources.GetString(Resource.String.no_alert);
            Txt_homework.Text = string.IsNullOrEmpty(Model.PersonalPractice) ? AlerString : Model.PersonalPractice;
            Txt_personaluse.Text = string.IsNullOrEmpty(Model.Practice) ? AlerString : Model.Practice;
            // Closes through Dismiss, which commits the removal normally, unlike a state-loss
            // dismiss.
            btn_close.Click += delegate 
            {
                this.Dismiss();
            };

            return view;
        }
    }
}
