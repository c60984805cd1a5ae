/*
 * Shows a list of students in a RecyclerView, one row per student with full name and picture, and
 * raises OnStudentClicked with the student whose row was tapped. OnBindViewHolder writes each
 * row's current position into its Tag. The click handler, wired once when a holder is created,
 * reads that Tag back to index the adapter's students list. The constructor stores the caller's
 * list reference without copying it, so later changes to that list show up through ItemCount and
 * the click lookup.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Refractored.Controls;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    internal class ClassHomeAdapter : RecyclerView.Adapter
    {
        private Context context;
        private List<StudentModel> students;
        private LayoutInflater inflater;
        public event OnStudentClickedHandler OnStudentClicked;
        public delegate void OnStudentClickedHandler(StudentModel student);

        public ClassHomeAdapter(Context context, List<StudentModel> students)
        {
            this.context = context;
            this.students = students;
            inflater = LayoutInflater.From(context);
        }

        public class ClassHomeViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvName;
            internal CircleImageView ivPicture;

            public ClassHomeViewHolder(ClassHomeAdapter adapter, View itemView) : base(itemView)
            {
                tvName = itemView.FindViewById<TextView>(Resource.Id.tvName);
                ivPicture = itemView.FindViewById<CircleImageView>(Resource.Id.ivPicture);

                // The handler is attached once per holder, but holders are recycled across
                // positions, so it reads the position from the Tag rather than capturing one.
                ItemView.Click += (s, e) =>
                {
                    var potion = ItemView.Tag.ToInt(-1);
                    StudentModel student = adapter.students[potion];
                    adapter.OnStudentClicked?.Invoke(student);
                };
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v = inflater.Inflate(Resource.Layout.item_class_home, parent, false);
            ClassHomeViewHolder vh = new ClassHomeViewHolder(this, v);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ClassHomeViewHolder;
            StudentModel student = students[position];
            viewHolder.tvName.Text = student.FullName;
            Utils.SetUserPicture(viewHolder.ivPicture, student);

            // Rewritten on every bind so a recycled row reports its new position. For example, a
            // holder first bound at 0 and later reused at 7 makes a tap select students[7].
            viewHolder.ItemView.Tag = position;
            // Reset on each bind because a recycled view keeps whatever background it had before.
            viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.shape_2dp_white);
        }

        public override int ItemCount => students.Count;
    }
}
