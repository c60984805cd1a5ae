/*
 * Fills a RecyclerView with one row per learner entry from a list the caller owns and may keep
 * adding to. OnCreateViewHolder inflates row_learner, and the holder finds its four text views and
 * wires the row's click once. OnBindViewHolder then fills the texts and stores the row's position
 * in the view's Tag, which the click handler reads back to pick the entry. Binding the final
 * position fires the scroll-end event, so a caller that appends to the same list and notifies the
 * adapter gets paging.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Brimevel.Model.Education;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Helpers.Delegates;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.OfflineClass
{
    /// <summary>
    /// The learners of the self-study courses: name, course and term, registration date and
    /// status. Tapping a row raises ItemClick; binding the last row raises OnScrollEnded, so the
    /// next page can be loaded.
    /// </summary>
    class LearnerListAdapter : RecyclerView.Adapter
    {
        public event Action<EntryTermOfSessionModel> ItemClick;
        public event OnScrollEndedHandler OnScrollEnded;

        /// <summary>
        /// Kept by reference, not copied: entries the caller adds show after a notify call, and
        /// ItemCount reads the current Count.
        /// </summary>
        readonly List<EntryTermOfSessionModel> items;
        readonly LayoutInflater inflater;

        public LearnerListAdapter(Context context, List<EntryTermOfSessionModel> items)
        {
            this.items = items;
            inflater = LayoutInflater.From(context);
        }

        public override int ItemCount => items.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new LearnerViewHolder(this, inflater.Inflate(Resource.Layout.row_learner, parent, false));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as LearnerViewHolder;
            var item = items[position];
            // The position is stored on the row view because the click handler is wired once per
            // holder and holders are reused, so a click must look up the entry the row shows now.
            vh.ItemView.Tag = position;

            vh.tvFullName.Text = item.FullName;
            // Course title and term number text joined by a space, with the digits turned into
            // Persian digits.
            vh.tvCourse.Text = (item.CourseTitle + " " + item.TermNumberText).ToPersianNumber();
            vh.tvRegisterDate.Text = item.RegisterDate.ToPersianNumber();
            vh.tvStatus.Text = item.Status;

            // Fires on every bind of the last row, so with 20 entries each bind of position 19
            // raises it, and scrolling back there raises it again; an empty list binds no row and
            // never fires it.
            if (position == items.Count - 1)
                OnScrollEnded?.Invoke();
        }

        class LearnerViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvFullName, tvCourse, tvRegisterDate, tvStatus;

            public LearnerViewHolder(LearnerListAdapter adapter, View itemView) : base(itemView)
            {
                tvFullName = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvFullName);
                tvCourse = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvCourse);
                tvRegisterDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvRegisterDate);
                tvStatus = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvStatus);

                // Tag.ToInt reads the boxed int back, and the entry at that index goes to the
                // ItemClick subscribers, if any.
                itemView.Click += (s, e) => adapter.ItemClick?.Invoke(adapter.items[ItemView.Tag.ToInt()]);
            }
        }
    }
}
