/*
 * Binds a list of rows with a title, a description and a coloured dot into a RecyclerView. Each
 * row's dot image is tinted with a colour resource taken from its model. Any exception while
 * finding views or binding a row is logged through ErrorManager instead of being thrown.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class DotTitleAdapter : RecyclerView.Adapter
    {
        Context context;
        /// <summary>
        /// Public and held by reference, so the caller can change the rows; ItemCount reads it
        /// directly.
        /// </summary>
        public List<DotTitleModel> items;
        Android.Views.LayoutInflater inflater;

        public DotTitleAdapter(Context context, List<DotTitleModel> items)
        {
            this.context = context;
            this.items = items;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.row_dot_title, parent, false);
            var holder = new DotTitleViewHolder(this, view);

            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var h = holder as DotTitleViewHolder;
                var item = items[position];

                h.ItemView.Tag = position;

                h.tvTitle.Text = item.Title;
                h.tvDesc.Text = item.Desc;

                // The dot is tinted by multiplying its pixels with the item's colour.
                // ContextCompat.GetColor first turns the resource ID into an ARGB int, so
                // ColorResourceId has to name a colour resource, or the lookup throws and the row
                // is left partly bound.
                h.ivDot.ClearColorFilter();
                Color color = new Color(ContextCompat.GetColor(context, item.ColorResourceId));
                h.ivDot.SetColorFilter(color, PorterDuff.Mode.Multiply);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public override int ItemCount => items.Count;

        public class DotTitleViewHolder : RecyclerView.ViewHolder
        {
            internal Widgets.WelnenexTextView tvTitle;
            internal Widgets.WelnenexTextView tvDesc;
            internal ImageView ivDot;

            public DotTitleViewHolder(DotTitleAdapter adapter, View itemView) : base(itemView)
            {
                // If a lookup throws, it is logged, and the fields after it stay null.
                try
                {
                    tvTitle = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvTitle);
                    tvDesc = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvDesc);
                    ivDot = itemView.FindViewById<ImageView>(Resource.Id.ivDot);
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            }
        }
    }
}
