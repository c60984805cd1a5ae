/*
 * Lists RegisterClassModel entries as cards showing course title, term, teacher, start date,
 * session count, capacity and gender, plus two buttons that report the chosen class.
 * OnBindViewHolder copies the model into the views and stores the position in ItemView.Tag. The
 * view holder wires both buttons once, at creation. Each handler reads Tag at click time and
 * raises OnWeeklyClick or OnSubmitClick with the current model, so a recycled holder reports the
 * class it was last bound to. The context kept by the adapter is used only to resolve the gender
 * strings.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Widgets;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class RegisterClassAdapter : RecyclerView.Adapter
    {
        private Context context;
        private List<RegisterClassModel> classes;
        LayoutInflater inflater;
        /// <summary>
        /// Both events share one delegate type that receives the clicked model, and each is raised
        /// only when it has a subscriber.
        /// </summary>
        public event RegisterClassClickHandler OnWeeklyClick;
        public event RegisterClassClickHandler OnSubmitClick;
        
        public RegisterClassAdapter(Context context, List<RegisterClassModel> classes)
        {
            this.context = context;
            this.classes = classes;
            inflater = LayoutInflater.From(context);
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = inflater.Inflate(Resource.Layout.item_class, parent, false);
            var viewModel = new RegisterClassViewHolder(this, itemView);
            return viewModel;
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            var viewholder = holder as RegisterClassViewHolder;
            var m = classes[position];
            viewholder.ItemView.Tag = position;
            // Capacity, session count, start date, teacher and term are already strings on the
            // model and are shown unformatted.
            viewholder.tvCapacity.Text = m.Capacity;
            // Gender is a nullable bool. null shows the unknown string, true shows male_number and
            // false shows female_number.
            viewholder.tvGender.Text =m.Gender==null? context.GetString(Resource.String.unknown): m.Gender==true? context.GetString(Resource.String.male_number): context.GetString(Resource.String.female_number);
            viewholder.tvSessionCount.Text = m.SessionCount;
            viewholder.tvStartDate.Text = m.StartDate;
            viewholder.tvTeacher.Text = m.Teacher;
            viewholder.tvTerm.Text = m.TermTitle;
            viewholder.tvTitle.Text = m.CourseTitle;
        }

        public override int ItemCount => classes.Count;
        public delegate void RegisterClassClickHandler(RegisterClassModel model);

        public class RegisterClassViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvStartDate;
            internal WelnenexTextView tvGender;
            internal WelnenexTextView tvTeacher;
            internal WelnenexTextView tvSessionCount;
            internal WelnenexTextView tvTerm;
            internal WelnenexTextView tvCapacity;

            internal Button btnWeekly;
            internal Button btnSubmit;

            private Context Context;

            public RegisterClassViewHolder(RegisterClassAdapter adapter, View itemView) : base(itemView)
            {
                Context =itemView.Context as Activity;
                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvStartDate  = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvStartDate);
                tvGender = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvGender);
                tvTeacher = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTeacher);
                tvSessionCount = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSessionCount);
                tvTerm = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTerm);
                tvCapacity = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvCapacity);
                btnWeekly = itemView.FindViewById<Button>(Resource.Id.btnWeekly);
                btnSubmit = itemView.FindViewById<Button>(Resource.Id.btnSubmit);
                // The buttons are plain Android Buttons, so the typeface from
                // FontSystem.Get_iran_sans is applied here, once per holder, rather than on each
                // bind.
                var font = FontSystem.Get_iran_sans(itemView.Context);
                btnWeekly.Typeface = font;
                btnSubmit.Typeface = font;
                // Tag is read when the button is clicked rather than captured here, so the lookup
                // follows every rebind. The int cast throws if the holder was never bound.
                btnWeekly.Click += (a, c) => { var m = adapter.classes[(int)itemView.Tag]; adapter.OnWeeklyClick?.Invoke(m); };
                btnSubmit.Click += (a, c) => { var m = adapter.classes[(int)itemView.Tag]; adapter.OnSubmitClick?.Invoke(m); };
            }
        }
    }
}
