/*
 * Shows a RecyclerView list of FilterModel items as title and subtitle rows and reports a tapped
 * row's item through the OnClick event. Each holder records its text views' initial pixel sizes in
 * their tags once, and every bind restores those sizes before setting the text. Binding also
 * stores the row position on the item view, so the single click handler set up in the holder can
 * look the item up in Items.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Widgets;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Refractored.Controls;
using Java.Lang;
using Android.Util;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class FilterAdapter : RecyclerView.Adapter
    {
        public List<FilterModel> Items;
        LayoutInflater inflater;
        public FilterAdapter(Context context, List<FilterModel> items)
        {
            Items = items;
            inflater = LayoutInflater.From(context);
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(Resource.Layout.filter_item, parent, false);
            var viewHolder = new FilterViewHolder(this, view);
            return viewHolder;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as FilterViewHolder;
            var filter = Items[position];
            // TextSize is in pixels, so restoring it with ComplexUnitType.Px reproduces the
            // original size and undoes any size change left on a recycled view.
            viewHolder.tvTitle.SetTextSize(ComplexUnitType.Px, (float)viewHolder.tvTitle.Tag);
            viewHolder.tvTitle.Text = filter.Title;
            viewHolder.tvSubtitle.SetTextSize(ComplexUnitType.Px, (float)viewHolder.tvSubtitle.Tag);
            viewHolder.tvSubtitle.Text = filter.Subtitle;
            // The click handler is attached only once per holder, so the current position must be
            // refreshed on every bind; a holder rebound from row 3 to row 7 then reports Items[7].
            viewHolder.ItemView.Tag = position;
        }
        public override int ItemCount => Items.Count;
        public event Action<FilterModel> OnClick;
        public class FilterViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle, tvSubtitle;
            internal CircleImageView ivProfile;
            internal RelativeLayout rlUnreadCount;
            public FilterViewHolder(FilterAdapter adapter, View itemView)
                : base(itemView)
            {
                this.tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                // This is captured before any binding, so it is the size the layout gave the view.
                tvTitle.Tag = tvTitle.TextSize;
                this.tvSubtitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSubtitle);
                this.tvSubtitle.Tag = tvSubtitle.TextSize;
                this.ivProfile = itemView.FindViewById<CircleImageView>(Resource.Id.ivProfile);
                this.rlUnreadCount = itemView.FindViewById<RelativeLayout>(Resource.Id.rlUnreadCount);

                itemView.Click += (s, e) =>
                {
                    var view = s as View;
                    int position = (int)view.Tag;
                    adapter.OnClick?.Invoke(adapter.Items[position]);
                };
            }
        }
    }
}
