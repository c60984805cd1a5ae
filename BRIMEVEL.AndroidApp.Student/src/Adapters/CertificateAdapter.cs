/*
 * Lists certificate entries, each showing a title, subtitle and description, and reports the
 * clicked entry through OnClicked. OnBindViewHolder writes the row's position into the item view's
 * Tag. The holder's click handler reads that Tag back to pick the model from the adapter's list.
 */
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Models;
using AndroidX.RecyclerView.Widget;
using System.Collections.Generic;
using Android.Views;
using BRIMEVEL.AndroidApp.Student.Widgets;
using System;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class CertificateAdapter : RecyclerView.Adapter
    {
        Context context;

        /// <summary>
        /// The list passed to the constructor is held by reference, so this adapter and the caller
        /// work on the same list.
        /// </summary>
        List<CertificateModel> items;

        public CertificateAdapter(Context context, List<CertificateModel> list)
        {
            this.context = context;
            this.items = list;
        }

        public class CertificateViewHolder : RecyclerView.ViewHolder
        {
            public WelnenexTextView tvTitle;
            public WelnenexTextView tvSubTitle;
            public WelnenexTextView tvDesc;

            public CertificateViewHolder(CertificateAdapter adapter, View itemView) : base(itemView)
            {
                this.ItemView.SetBackgroundResource(Resource.Drawable.bg_item_resume_new);
                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvSubTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSubTitle);
                tvDesc = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDesc);

                Action act = () =>
                {
                    // The Tag holds the position stored by the latest bind, so the click resolves
                    // to the model this row currently shows.
                    var position = (int)this.ItemView.Tag;
                    var model = adapter.items[position];
                    adapter.OnClicked(model);
                };

                this.ItemView.Click += (a, c) => { act(); };
            }
        }

        public event Action<CertificateModel> OnClicked;

        /// <summary>
        /// Item ids equal positions, so an entry's id changes when rows before it are added or
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(context).Inflate(Resource.Layout.inflate_item_certificate, parent, false);
            var vh = new CertificateViewHolder(this, itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            CertificateViewHolder vh = holder as CertificateViewHolder;
            var model = items[position];
            // Stores the position for the click handler, because holders are reused for other
            // rows.
            vh.ItemView.Tag = position;
            vh.tvTitle.Text = model.Title;
            vh.tvSubTitle.Text = model.SubTitle;
            vh.tvDesc.Text = model.Desc;
        }

        public override int ItemCount => items.Count;
    }
}
