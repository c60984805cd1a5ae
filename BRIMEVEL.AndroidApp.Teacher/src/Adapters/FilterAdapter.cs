/*
 * Lists filter options with a title and a subtitle in a RecyclerView and raises OnClick with the
 * tapped FilterModel. Each holder records its text views' initial sizes in their Tags when it is
 * created. Every bind sets the sizes back from those Tags before filling in the text.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Refractored.Controls;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class FilterAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Public and shared with the caller; the click handler indexes it at tap time, so the
        /// position stored at bind time is applied to the list as it is then.
        /// </summary>
        public List<FilterModel> Items;
        Android.Views.LayoutInflater inflater;

        public event Action<FilterModel> OnClick;

        public FilterAdapter(Android.Content.Context context, List<FilterModel> items)
        {
            Items = items;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.row_filter, parent, false);
            var holder = new FilterViewHolder(this, view);

            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = holder as FilterViewHolder;
            var item = Items[position];

            // TextSize is reported in pixels, so the saved value is reapplied with the Px unit;
            // doing this on every bind stops a size change made to a reused row from carrying
            // over.
            h.tvTitle.SetTextSize(ComplexUnitType.Px, (float)h.tvTitle.Tag);
            h.tvTitle.Text = item.Title;

            h.tvSubtitle.SetTextSize(ComplexUnitType.Px, (float)h.tvSubtitle.Tag);
            h.tvSubtitle.Text = item.Subtitle;

            h.ItemView.Tag = position;
        }

        public override int ItemCount => Items.Count;

        public class FilterViewHolder : RecyclerView.ViewHolder
        {
            internal Widgets.WelnenexTextView tvTitle;
            internal Widgets.WelnenexTextView tvSubtitle;
            internal CircleImageView ivProfile;
            internal RelativeLayout rlUnreadCount;

            public FilterViewHolder(FilterAdapter adapter, View itemView) : base(itemView)
            {
                tvTitle = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvTitle);
                // The layout's own size is stored as a boxed float, which the bind casts back.
                tvTitle.Tag = tvTitle.TextSize;
                tvSubtitle = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvSubtitle);
                tvSubtitle.Tag = tvSubtitle.TextSize;
                ivProfile = itemView.FindViewById<CircleImageView>(Resource.Id.ivProfile);
                rlUnreadCount = itemView.FindViewById<RelativeLayout>(Resource.Id.rlUnreadCount);

                // The sender is the row view itself, whose Tag holds the position from its last
                // bind.
                itemView.Click += (s, e) =>
                {
                    var view = s as View;
                    var position = ((int)view.Tag);
                    adapter.OnClick?.Invoke(adapter.Items[position]);
                };
            }
        }
    }
}
