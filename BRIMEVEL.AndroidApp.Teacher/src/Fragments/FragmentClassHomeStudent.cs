/*
 * Shows one student in a dialog popup. A factory packs the student as JSON into the fragment
 * arguments, OnCreate unpacks it, and OnCreateView fills in the name, the picture and a
 * RecyclerView. The list starts with the student's item rows, and a details button swaps it to the
 * skill scores and back, keeping the current mode in the button's Tag. OnResume sets the window's
 * animation and width each time the dialog resumes.
 */
using System;

using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using Refractored.Controls;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    class FragmentClassHomeStudent : DialogFragment
    {
        #region Parameters Of Class

        /// <summary>
        /// Filled in OnCreate from the JSON argument and read by OnCreateView and the picture
        /// click, so the fragment has to be built through Instance or there is no student to read.
        /// </summary>
        private StudentModel student;
        private RecyclerView rvItems;
        /// <summary>
        /// Both adapters are built once in OnCreateView and swapped on the same RecyclerView, so
        /// toggling reuses them instead of rebuilding the rows.
        /// </summary>
        private ClassHomeStudentItemsAdapter adapterInfo;
        private SkillsChartAdapter adapterSkills;

        /// <summary>
        /// Bundle key for the JSON-serialized student; Instance writes it and OnCreate reads it
        /// back.
        /// </summary>
        private static string STUDENT_INFO_SEIALIZED = "BRIMEVEL.AndroidApp.Teacher.fragments.FragmentClassHomeStudent.STUDENT_INFO_SEIALIZED";
        #endregion

        #region CTOR
        /// <summary>
        /// The student goes into Arguments as a JSON string rather than a field, because Android
        /// restores a fragment's arguments when it re-creates the fragment, while plain fields
        /// start empty.
        /// </summary>
        public static FragmentClassHomeStudent Instance(StudentModel model)
        {
            var frag = new FragmentClassHomeStudent();

            Bundle arguments = new Bundle();

            String studentSerialized = JsonConvert.SerializeObject(model);
            arguments.PutString(STUDENT_INFO_SEIALIZED, studentSerialized);
            frag.Arguments = arguments;

            return frag;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //Read student from argument
            var arguments = this.Arguments;

            var studentSerialized = arguments.GetString(STUDENT_INFO_SEIALIZED);

            // OnCreate runs before OnCreateView, which depends on student being set here.
            this.student = JsonConvert.DeserializeObject<StudentModel>(studentSerialized);
        }
        public override void OnResume()
        {
            base.OnResume();

            //Defining the animation
            this.Dialog.Window.Attributes.WindowAnimations = Resource.Style.PopupBottomAnimation;

            //Set DialogFragment wight
            this.Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, ViewGroup.LayoutParams.WrapContent);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.popup_student, container, false);

            // Any exception below is logged and the partly filled view is still returned, so the
            // dialog opens instead of failing.
            try
            {
                //Get View From Layout
                var BtnOk = view.FindViewById<Widgets.WelnenexTextView>(Resource.Id.BtnOk);
                var BtnDetails = view.FindViewById<Widgets.WelnenexTextView>(Resource.Id.BtnDetails);
                var TvStudentName = view.FindViewById<Widgets.WelnenexTextView>(Resource.Id.TvStudentName);
                    this.rvItems = view.FindViewById<RecyclerView>(Resource.Id.rvItems);
                var imgStudentImage = view.FindViewById<CircleImageView>(Resource.Id.imgStudentImage);



                TvStudentName.Text = this.student.FullName;

                //Student Image
                var bitmapStudent = this.student.Picture.ToBitmap();
                // If ToBitmap gives null, the image set in the layout stays.
                if (bitmapStudent != null)
                    imgStudentImage.SetImageBitmap(bitmapStudent);




                // The skills adapter is made even when there are no scores, but it can only be
                // shown through BtnDetails, which is visible only when at least one score exists.
                this.adapterSkills = new SkillsChartAdapter(this.Context, this.student.Scores);
                this.adapterInfo = new ClassHomeStudentItemsAdapter(this.Context, this.student.Items);

                rvItems.SetLayoutManager(new LinearLayoutManager(this.Context, LinearLayoutManager.Vertical, false));
                rvItems.SetAdapter(this.adapterInfo);


                BtnOk.Click += BtnOk_Click;
                // The student's picture opens their profile (StudentDetailsActivity) from the class dashboard.
                imgStudentImage.Click += (s, e) => { Dismiss(); (Activity as Screens.ClassHomeActivity)?.ShowStudentDetails(student); };

                // With null or empty scores there is nothing to switch to, so the button is hidden
                // and no click handler is attached.
                if (this.student.Scores == null || this.student.Scores.Count == 0)
                {
                    BtnDetails.Visibility = ViewStates.Gone;
                }
                else
                {
                    BtnDetails.Visibility = ViewStates.Visible;
                    BtnDetails.Text = GetString(Resource.String.FragmentClassHomeStudent_Text_SubmitInformation);
                    // Tag 0 means the item list is showing; BtnDetails_Click reads and flips this
                    // value.
                    BtnDetails.Tag = 0;
                    BtnDetails.Click += BtnDetails_Click;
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

            return view;
        }

        /// <summary>
        /// Toggles on the Tag: 0 becomes 1 with the return label and the skills list, and 1 becomes
        /// 0 with the submit label and the item list. The layout animation is set before the
        /// adapter swap so the new rows animate in.
        /// </summary>
        private void BtnDetails_Click(object sender, EventArgs e)
        {
            var Sender = sender as Widgets.WelnenexTextView;
            if ((int)Sender.Tag == 0)
            {
                Sender.Tag = 1;
                Sender.Text = GetString(Resource.String.FragmentClassHomeStudent_Text_ReturnToInformation);

                
                Android.Views.Animations.Animation animation = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, Resource.Animation.rv_item_animation_fall_right);
                rvItems.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(animation);
                this.rvItems.SetAdapter(this.adapterSkills);
            }
            else
            {
                Sender.Tag = 0;
                Sender.Text = GetString(Resource.String.FragmentClassHomeStudent_Text_SubmitInformation);

                
                Android.Views.Animations.Animation animation = Android.Views.Animations.AnimationUtils.LoadAnimation(Context, Resource.Animation.rv_item_animation_fall_right);
                rvItems.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(animation);
                this.rvItems.SetAdapter(this.adapterInfo);
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        #endregion
    }
}
