/*
 * Shows message models in a RecyclerView, filling each row's title, text, sender and date and
 * colouring the row by its read flag. The constructor resolves the three colours once, and
 * OnBindViewHolder reuses them on every bind. Binding the row for the last list item raises
 * OnScrollEnded, so a listener can react when the list end is reached. Errors while binding are
 * logged through ErrorManager and are not rethrown.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers.Delegates;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class MessagesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised from OnBindViewHolder each time the final position is bound. This can happen more
        /// than once, because rows are recycled and rebound while scrolling.
        /// </summary>
        public event OnScrollEndedHandler OnScrollEnded;
        /// <summary>
        /// The caller's list is kept by reference, so later changes to it appear only after the
        /// owner notifies the adapter.
        /// </summary>
        List<MessagesModel> items;
        LayoutInflater inflater;
        Color white;
        Color primary;
        Color accent;

        public MessagesAdapter(Context context, List<MessagesModel> paymentList)
        {
            items = paymentList;
            inflater = LayoutInflater.From(context);

            white = Color.White;
            // ContextCompat.GetColor returns a packed ARGB int. Wrapping it in Color lets
            // SetTextColor and SetCardBackgroundColor take it directly.
            primary = new Color(ContextCompat.GetColor(context, Resource.Color.ColorPrimaryGreen));
            accent = new Color(ContextCompat.GetColor(context, Resource.Color.ColorSecondary));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.recycler_item_message, parent, false);
            MessagesViewHolder vh = new MessagesViewHolder(view);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                MessagesViewHolder vh = holder as MessagesViewHolder;
                MessagesModel model = items[position];

                vh.ItemView.Tag = position;

                vh.tvTitle.Text = model.Title;
                vh.tvText.Text = model.Text;
                vh.tvSender.Text = model.Sender;
                vh.tvDate.Text = model.Date;

                // Both branches set both the card colour and the title colour, so a recycled row
                // never keeps the other state. The card is the title's grandparent, so the layout
                // must keep the title two levels below the CardView. Otherwise the cast gives
                // null, the call throws, and the catch logs it.
                if (model.Read)
                {
                    (vh.tvTitle.Parent.Parent as CardView).SetCardBackgroundColor(white);
                    vh.tvTitle.SetTextColor(primary);
                }
                else
                {
                    (vh.tvTitle.Parent.Parent as CardView).SetCardBackgroundColor(accent);
                    vh.tvTitle.SetTextColor(white);
                }

                // IndexOf returns the first match. If the last model also appears earlier in the
                // list, the check fails and the event is not raised. Otherwise this is the same as
                // position == Count - 1.
                if (items.IndexOf(model) == items.Count - 1)
                    OnScrollEnded?.Invoke();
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

        public override int ItemCount { get { return items.Count; } }

        #region view holder
        public class MessagesViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvTitle;
            internal TextView tvText;
            internal TextView tvSender;
            internal TextView tvDate;

            public MessagesViewHolder(View itemView) : base(itemView)
            {
                tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                tvText = itemView.FindViewById<TextView>(Resource.Id.tvText);
                tvSender = itemView.FindViewById<TextView>(Resource.Id.tvSender);
                tvDate = itemView.FindViewById<TextView>(Resource.Id.tvDate);
            }
        }
        #endregion
    }
}
