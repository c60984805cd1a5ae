/*
 * Lists extra classes by title and session count and reports taps on rows. Binding writes the row
 * position into the item view's Tag. The click handler, attached once per holder, reads that
 * position back and raises the adapter's Click event with the original EventArgs and the matching
 * ExtraclassModel.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using System.Collections.Generic;
using Android.Views;
using BRIMEVEL.AndroidApp.Student.Widgets;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class ExtraclassAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised for each row tap with the tapped model; subscribers receive the tapped view as
        /// sender.
        /// </summary>
        public event EventHandler<ExtraclassClickEvent> Click;

        /// <summary>
        /// Event payload carrying both the platform EventArgs and the model of the tapped row.
        /// </summary>
        public class ExtraclassClickEvent
        {
            public EventArgs BaseEvent { get; set; }

            public ExtraclassModel Extraclass { get; set; }
        }

        private Context context;
        private List<ExtraclassModel> listExtraclass;
        private LayoutInflater inflater;

        public ExtraclassAdapter(Context context, List<ExtraclassModel> listExtraclass)
        {
            this.context = context;
            this.listExtraclass = listExtraclass;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemview = inflater.Inflate(Resource.Layout.extraclass_row, parent, false);
            var holder = new ExtraclassViewHolder(this, itemview);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ExtraclassViewHolder;
            var model = listExtraclass[position];
            viewHolder.tvTitle.Text = model.ClassTitle;
            // The session count is a number and is turned into text for display.
            viewHolder.tvSessionCount.Text = model.SessionCount.ToString();

            // The position saved here is what the click handler uses to find the model, so a
            // recycled holder reports its current row.
            viewHolder.ItemView.Tag = position;
        }

        public override int ItemCount => listExtraclass.Count;

        public class ExtraclassViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvSessionCount;

            public ExtraclassViewHolder(ExtraclassAdapter extraclassAdapter, View itemView) : base(itemView)
            {
                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                tvSessionCount = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSessionCount);
                itemView.Click += (s, e) =>
                {
                    var v = s as View;
                    var pos = (int)v.Tag;
                    var extraclass = extraclassAdapter.listExtraclass[pos];
                    // Wraps the tap's EventArgs and the model in one payload before raising Click.
                    extraclassAdapter.Click(s, new ExtraclassClickEvent() { BaseEvent = e, Extraclass = extraclass });
                };
            }
        }
    }
}
