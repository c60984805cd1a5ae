/*
 * Shows a class's weekly schedule in a dialog. Instance stores the RegisterClassModel as JSON in
 * the arguments, and OnCreate deserializes it into an instance field. OnCreateView fills the term,
 * course and teacher, prepares the list, and starts a background request for the weekly entries by
 * ClassId. A non-empty result is bound to the list. An empty result, an offline state or a server
 * error each show a toast and close the dialog. OnResume applies the slide animation and a width
 * 59 less than the screen.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using MikePhil.Charting.Animation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Android.Icu.Text.CaseMap;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    public class WeeklyFragment : DialogFragment
    {
        /// <summary>
        /// An instance field, unlike the static models in the other dialogs. Each WeeklyFragment
        /// keeps its own copy rebuilt from its arguments.
        /// </summary>
        RegisterClassModel Model;
        static string REGISTER_CLASS = "BRIMEVEL.AndroidApp.Student.Fragments.WeeklyFragment.REGISTER_CLASS";

        public static WeeklyFragment Instance(RegisterClassModel registerClassModel)
        {
            var bundle = new Bundle();
            var strModel = JsonConvert.SerializeObject(registerClassModel);
            bundle.PutString(REGISTER_CLASS, strModel);

            var frg = new WeeklyFragment();
            frg.Arguments = bundle;
            return frg;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var bundle = this.Arguments;
            // Depends on Instance having set the arguments. A fragment created directly would have
            // null Arguments here.
            Model = JsonConvert.DeserializeObject<RegisterClassModel>(bundle.GetString(REGISTER_CLASS));
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.slideAnimationDialog;
            // The width is the screen width minus 59 with the height wrapping content. For
            // example, a 1440-wide screen gives a 1381-wide dialog.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, WindowManagerLayoutParams.WrapContent);
        }

        public override void OnAttach(Android.Content.Context context)
        {
            base.OnAttach(context);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.dialog_weekly_program, container, false);

            Widgets.WelnenexTextView txtTerm, txtCourse, txtTeacher;

            txtTerm = view.FindViewById<Widgets.WelnenexTextView>(Resource.Id.Txt_Term);
            txtCourse = view.FindViewById<Widgets.WelnenexTextView>(Resource.Id.Txt_Course);
            txtTeacher = view.FindViewById<Widgets.WelnenexTextView>(Resource.Id.Txt_Teacher);
            RecyclerView rv = view.FindViewById<RecyclerView>(Resource.Id.rv);
            rv.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            rv.HasFixedSize = true;
            var animationFadef = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, Resource.Animation.anim_fade_in);
            // The fade-in animation plays as the rows are first laid out once the adapter is set.
            rv.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(animationFadef);
            txtTerm.Text = Model.TermTitle;
            txtCourse.Text = Model.CourseTitle;
            txtTeacher.Text = Model.Teacher;

            var btnClose = view.FindViewById<Widgets.WelnenexTextView>(Resource.Id.btnClose);
            btnClose.Click += delegate
            {
                this.Dismiss();
            };
            var progressBar = view.FindViewById<ProgressBar>(Resource.Id.progress);


            // The request runs on a thread-pool thread. Every branch goes back to the UI thread
            // for its view updates, toasts and Dismiss.
            Task.Run(async () =>
            {
                // The URL is the constant followed by the ClassId as text. For example, ClassId 42
                // appends "42".
                var api = AppConstant.GetWeeklyByClassId + Model.ClassId.ToString();
                var result = await HttpClientHelper.RequestWebApiAsync(Context, api, RequestTypes.GetData);
                if (result.Success)
                {
                    var content = result.Content;
                    var weeklies = JsonConvert.DeserializeObject<List<RegisterClassWeeklyModel>>(content);

                    // A null list and a list with zero entries take the same path: a toast, then
                    // dismissal.
                    if (weeklies != null && weeklies.Count > 0)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            // Runs before the adapter is set, so the helper changes the list and
                            // progress bar visibility before rows exist.
                            Utils.ShowHideViewWithAnimation(rv, progressBar, true);

                            var adapter = new WeeklyAdapter(Context, weeklies);
                            rv.SetAdapter(adapter);
                        });
                    }
                    else
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            // Uses the exam_not_insert resource text for the empty case before
                            // closing the dialog.
                            Utils.ToastShow(Context, GetString(Resource.String.exam_not_insert), true, false);
                            Dismiss();
                        });
                    }
                }
                else if (!result.Online)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Utils.ToastShow(Context, Resource.String.noOnline, true);
                        Dismiss();
                    });
                }
                else
                {
                    Activity.RunOnUiThread(() =>
                    {
                        // Any other failure shows the server's message and then closes the dialog.
                        Utils.ToastShow(Context, result.Message, true, false);
                        Dismiss();
                    });
                }

            });


            return view;
        }

    }
}
