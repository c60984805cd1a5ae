/*
 * Lists the browsers offered for online training, showing each one's title, subtitle, logo, and a
 * marker when it is the default. A tapped row's model is reported through OnClick. The view holder
 * attaches its click handler once, when it is created, and reads the current position from the
 * row's Tag, which OnBindViewHolder rewrites on every bind. Logos are loaded with Glide into a
 * circular image view.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Refractored.Controls;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class OnlineTrainingBrowsersAdapter : RecyclerView.Adapter
    {
        public delegate void OnClickEvent(BrowserModel browser);
        /// <summary>
        /// Receives the BrowserModel of the tapped row. With no subscriber, taps do nothing.
        /// </summary>
        public event OnClickEvent OnClick;
        private List<BrowserModel> Items;
        private LayoutInflater inflater;

        public OnlineTrainingBrowsersAdapter(Context context, List<BrowserModel> items)
        {
            Items = items;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.recycler_item_online_training_browsers, parent, false);
            OnlineTrainingBrowsersViewHolder vh = new(this, view);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as OnlineTrainingBrowsersViewHolder;
            var model = Items[position];

            // The click handler casts this Tag back to int, so a recycled row reports its new
            // position once it is rebound.
            vh.ItemView.Tag = position;

            vh.tvTitle.Text = model.Title;
            vh.tvSubTitle.Text = model.Subtitle;
            // Gone takes the marker out of the layout for non-default browsers instead of only
            // hiding it.
            vh.ivDefault.Visibility = model.IsDefault ? ViewStates.Visible : ViewStates.Gone;

            // Turns off Glide's fade animation and caches both the source and the transformed
            // image on disk (DiskCacheStrategy.All), so a rebound row shows its cached logo
            // without an animation.
            var options = new RequestOptions();
            options.DontAnimate_T();
            options.DiskCacheStrategy_T(DiskCacheStrategy.All);

            // Glide ties the request to the context's lifecycle. Calling Into on a reused image
            // view replaces the request that view already had pending.
            Glide.With(holder.ItemView.Context)
                 .Load(model.LogoUrl)
                 .Apply(options)
                 .Into(vh.ivLogo);
        }

        public override int ItemCount { get { return Items.Count; } }

        #region View Holder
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

                // Attached once per holder rather than per bind, so it reads the position from the
                // Tag instead of capturing one.
                itemView.Click += (s, e) =>
                {
                    var view = s as View;
                    int position = (int)view.Tag;
                    // The captured adapter lets the nested holder raise the outer event and reach
                    // the private Items list.
                    adapter.OnClick?.Invoke(adapter.Items[position]);
                };
            }
        }
        #endregion
    }
}
