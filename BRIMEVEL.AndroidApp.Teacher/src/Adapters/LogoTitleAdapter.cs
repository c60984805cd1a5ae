/*
 * Shows a list of items with a title and a round logo in a RecyclerView and raises OnClick with
 * the model of a tapped row. The logo comes from the model's bitmap when it has one, otherwise
 * from its drawable resource ID. Each row stores its bound position in its Tag, and the holder's
 * click handler uses that Tag to look the model up in the adapter's list.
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
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class LogoTitleAdapter : RecyclerView.Adapter
    {
        public delegate void OnClickEvent(LogoTitleModel item);
        public event OnClickEvent OnClick;

        List<LogoTitleModel> Items;
        Android.Views.LayoutInflater inflater;

        public LogoTitleAdapter(Android.Content.Context context, List<LogoTitleModel> items)
        {
            Items = items;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.row_logo_title, parent, false);
            var holder = new LogoTitleViewHolder(this, view);

            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = holder as LogoTitleViewHolder;
            var item = Items[position];

            h.tvAcademyName.Text = item.Title;

            // A null Logo falls back to LogoResource; a bitmap, when set, takes precedence over
            // the resource.
            if (item.Logo == null)
                h.ivAcademyLogo.SetImageResource(item.LogoResource);
            else
                h.ivAcademyLogo.SetImageBitmap(item.Logo);

            // Set on every bind because holders are reused, and the click handler reads it.
            h.ItemView.Tag = position;
        }

        public override int ItemCount => Items.Count;

        public class LogoTitleViewHolder : RecyclerView.ViewHolder
        {
            internal Widgets.WelnenexTextView tvAcademyName;
            internal CircleImageView ivAcademyLogo;
           
            public LogoTitleViewHolder(LogoTitleAdapter adapter, View itemView) : base(itemView)
            {
                tvAcademyName = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvAcademyName);
                ivAcademyLogo = itemView.FindViewById<CircleImageView>(Resource.Id.ivAcademyLogo);

                // Wired once per holder; the position comes from the Tag rather than the holder,
                // so it follows whichever item is currently bound.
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
