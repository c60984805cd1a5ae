/*
 * Lists terms by title and reports a tapped term's Id through OnTermClick. Each holder captures
 * the adapter and the event's current delegate when it is created. A tap reads the row position
 * that binding stored in the view tag and looks the term up in the adapter's list. Handlers must
 * be subscribed before the RecyclerView creates its holders, because later subscriptions are not
 * part of the captured delegate.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Models.Teacher;
using Android.Graphics;
using AndroidX.Core.Content;
using BRIMEVEL.AndroidApp.Student.Widgets;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class SelectTermViewHolder : RecyclerView.ViewHolder
    {
        internal WelnenexTextView tvItem;

        /// <summary>
        /// Event is the delegate value at holder creation, not a live link to OnTermClick; it is
        /// invoked with a null sender.
        /// </summary>
        public SelectTermViewHolder(SelectTermAdapter adapter, EventHandler<SelectTermAdapter.TermEvent> Event, View itemView) : base(itemView)
        {

            tvItem = itemView.FindViewById<WelnenexTextView>(Resource.Id.item_select_term_tvTitle);

            itemView.Click += (s, e) =>
            {
                var item = s as View;
                // The tag stays null until OnBindViewHolder has run for this holder, so an unbound
                // row ignores taps.
                if (item.Tag == null) return;

                var index = (int)item.Tag;
                var term = adapter.terms[index];

                var termModel = new SelectTermAdapter.TermEvent
                {
                    TermId = term.Id
                };
                Event(null, termModel);
            };
        }
    }

    public class SelectTermAdapter : RecyclerView.Adapter
    {
        public List<TermForSurveyModel> terms;
        Context context;
        LayoutInflater inflater;
        int layoutId;

        public event EventHandler<TermEvent> OnTermClick;

        public SelectTermAdapter(Context context, List<TermForSurveyModel> dataList, int layoutId)
        {
            terms = dataList;
            this.context = context;
            this.inflater = LayoutInflater.From(this.context);
            this.layoutId = layoutId;
        }

        public override int ItemCount
        {
            get
            {
                return terms.Count;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(layoutId, parent, false);
            var vh = new SelectTermViewHolder(this, OnTermClick, itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var termHolder = holder as SelectTermViewHolder;
            var term = terms[position];

            termHolder.tvItem.Text = term.Title;
            // Rewritten on each bind so a recycled holder reports the term it now shows.
            termHolder.ItemView.Tag = position;
        }

        public class TermEvent : EventArgs
        {
            public int TermId { get; set; }
        }
    }
}
