/*
 * Shows BrowserModel entries with a title, subtitle, a Glide-loaded logo and an indicator that is
 * visible only for the default entry, and reports which entry the user tapped. OnBindViewHolder
 * stores each row's position in ItemView.Tag. The view holder's click handler reads that position
 * back, looks up the entry in the adapter's Items list and raises OnClick with it. The list is the
 * caller's own instance, held by reference.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Refractored.Controls;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class OnlineTrainingBrowsersAdapter : RecyclerView.Adapter
    {
        List<BrowserModel> Items;
        LayoutInflater inflater;
        public event OnClickEvent OnClick ;
        public OnlineTrainingBrowsersAdapter(Context context, List<BrowserModel> items)
        {
            Items = items;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = inflater.Inflate(Resource.Layout.item_online_training_browsers, parent, false);

            var viewModel = new OnlineTrainingBrowsersViewHolder(this, itemView);

            return viewModel;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewholder = holder as OnlineTrainingBrowsersViewHolder;

            var model = Items[position];

            // The click handler in the view holder casts this Tag back to int to find the entry,
            // so it has to be set on every bind.
            viewholder.ItemView.Tag = position;
            viewholder.tvTitle.Text = model.Title;
            viewholder.tvSubTitle.Text = model.Subtitle;
            // Gone removes the indicator's space entirely for non-default entries.
            viewholder.ivDefault.Visibility = model.IsDefault ? ViewStates.Visible : ViewStates.Gone;

            // Fresh options are built for each bind; they turn off Glide's load animation and set
            // DiskCacheStrategy.All, so logos can be served from the disk cache when rows are
            // rebound. Calling Into on a recycled ImageView replaces any earlier request aimed at
            // it.
            var requestOptions = new RequestOptions();
            requestOptions.DontAnimate_T();
            requestOptions.DiskCacheStrategy_T(DiskCacheStrategy.All);
            Bumptech.Glide.Glide.With(holder.ItemView.Context)
                .Load(model.LogoUrl)
                .Apply(requestOptions)
                .Into(viewholder.ivLogo);

        }

        public override int ItemCount => Items.Count;

        public delegate void OnClickEvent(BrowserModel browser);

        public class OnlineTrainingBrowsersViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvSubTitle;
            internal CircleImageView ivLogo;
            internal CircleImageView ivDefault;

            public OnlineTrainingBrowsersViewHolder(OnlineTrainingBrowsersAdapter adapter, View itemView) : base(itemView)
            {
                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvSubTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSubTitle);
                ivLogo = itemView.FindViewById<CircleImageView>(Resource.Id.ivLogo);
                ivDefault = itemView.FindViewById<CircleImageView>(Resource.Id.ivDefault);

                // The sender is the item view itself, so its Tag holds the position from the most
                // recent bind, not the position at creation.
                itemView.Click += (s, e) =>
                    {
                        var item = s as View;
                        var index = (int)item.Tag;

                        adapter.OnClick?.Invoke(adapter.Items[index]);
                    };

            }
        }
    }
}
