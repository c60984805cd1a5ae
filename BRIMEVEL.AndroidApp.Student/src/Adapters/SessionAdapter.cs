/*
 * Presents TermOfSessionModel items with title, price text and duration, and lets the user toggle
 * each item's selection by tapping its row. Selection lives in the model's IsSelected flag. The
 * click handler flips the flag, recolours the row at once and raises ItemClick with the item.
 * OnBindViewHolder repaints the same colour from the flag, so recycled rows stay consistent with
 * their models.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using static AndroidX.RecyclerView.Widget.RecyclerView;


namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class SessionAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// This is the same list instance passed to the constructor, and its IsSelected flags are
        /// changed by row taps.
        /// </summary>
        public List<TermOfSessionModel> Items;
        public class SessionViewHolder : RecyclerView.ViewHolder
        {
            public TextView tvClock { get; set; }
            public TextView tvPrice { get; set; }
            public TextView tvTitle { get; set; }
            public RelativeLayout rlCourse { get; set; }


            public SessionViewHolder(SessionAdapter adapter, View itemview) : base(itemview)
            {
                tvTitle = itemview.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvPrice = itemview.FindViewById<WelnenexTextView>(Resource.Id.tvPrice);
                tvClock = itemview.FindViewById<WelnenexTextView>(Resource.Id.tvClock);
                rlCourse = itemview.FindViewById<RelativeLayout>(Resource.Id.rlCourse);

                // Tapping an unselected row sets IsSelected to true and paints it LightBlue;
                // tapping it again sets false and paints it White. ItemClick receives the item
                // after the flip.
                itemview.Click += (object sender, System.EventArgs e) =>
                {
                    var index = (int)itemview.Tag;
                    var item = adapter.Items[index];
                    item.IsSelected = !item.IsSelected;
                    rlCourse.SetBackgroundColor(item.IsSelected ? Color.LightBlue : Color.White);
                    adapter.ItemClick?.Invoke(item);

                };
            }
        }

        public override int ItemCount => Items.Count;
        public event System.Action<TermOfSessionModel> ItemClick;


        public SessionAdapter(Context context, List<TermOfSessionModel> data)
        {
            this.Items = data;
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            var viewholder = holder as SessionViewHolder;
            var model = Items[position];
            holder.ItemView.Tag = position;
            viewholder.tvTitle.Text = model.Title;
            viewholder.tvPrice.Text = model.PriceText;
            viewholder.tvClock.Text = model.Duration;
            // The background has to be set on every bind, because a recycled row otherwise keeps
            // the colour of the item it showed before.
            viewholder.rlCourse.SetBackgroundColor(model.IsSelected ? Color.LightBlue : Color.White);
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The inflater comes from the parent's context on each call rather than from a stored
            // field.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_course_pay_by_session_layout, parent, false);
            var dvh = new SessionViewHolder(this, itemView);
            return dvh;
        }

    }
}
