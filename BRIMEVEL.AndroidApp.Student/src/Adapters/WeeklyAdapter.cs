/*
 * Shows a list of weekly class entries in a RecyclerView, one row per RegisterClassWeeklyModel
 * with its day text, place title and time. It has no click handling; the rows only display data.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Widgets;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class WeeklyAdapter : RecyclerView.Adapter
    {
        private readonly Context context;
        private readonly LayoutInflater inflater;
        /// <summary>
        /// Held by reference; the caller must notify the adapter after changing this list, because
        /// ItemCount and binding read it directly.
        /// </summary>
        private List<RegisterClassWeeklyModel> weeklies;

        public WeeklyAdapter(Context context, List<RegisterClassWeeklyModel> weeklies)
        {
            this.context = context;

            this.weeklies = weeklies;

            this.inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = this.inflater.Inflate(Resource.Layout.weekly_item, parent, false);

            var viewHolder = new WeeklyViewHolder(this, itemView);

            return viewHolder;
        }

        /// <summary>
        /// Every text is overwritten on each bind, so a recycled holder never shows stale values
        /// from its previous row.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is WeeklyViewHolder viewHolder)
            {
                var item = weeklies[position];
                viewHolder.ItemView.Tag = position;

                viewHolder.tvDayTitle.Text = item.DayText;

                viewHolder.tvPlaceTitle.Text = item.PlaceTitle;

                viewHolder.tvTime.Text = item.Time;
            }
        }

        public override int ItemCount
        {
            get { return weeklies.Count; }
        }

        public class WeeklyViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvDayTitle;
            internal WelnenexTextView tvPlaceTitle;
            internal WelnenexTextView tvTime;

            /// <summary>
            /// Looks up the three text views once, so binding does not have to search the view tree
            /// again.
            /// </summary>
            public WeeklyViewHolder(WeeklyAdapter adapter, View itemView) : base(itemView)
            {
                this.tvDayTitle = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvDayTitle);
                this.tvPlaceTitle = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvPlaceTitle);
                this.tvTime = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvTime);
            }
        }
    }
}
