/*
 * Displays a read-only list of PaymentListModel records, one row each with price, payment type,
 * date, time, subject and receiver. Most fields are copied as strings straight from the model.
 * Subject and receiver are each prefixed with a localized string read through the context stored
 * at construction. No events are exposed to callers, and the row position is kept in ItemView.Tag.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Content.PM;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using static AndroidX.RecyclerView.Widget.RecyclerView;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class PaymentListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Kept so the prefix strings for subject and receiver can be resolved at bind time.
        /// </summary>
        private Context context;
        private List<PaymentListModel> paymentList;
        LayoutInflater inflater;

        public PaymentListAdapter(Context context, List<PaymentListModel> paymentList)
        {
            this.context = context;
            this.paymentList = paymentList;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = inflater.Inflate(Resource.Layout.item_payment_list, parent, false);
            var viewModel = new PaymentListViewHolder(this, itemView);
            return viewModel;
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            var viewholder = holder as PaymentListViewHolder;
            var model = paymentList[position];
            // Price, type, date and time are assigned as-is; a null model value leaves the view
            // empty.
            viewholder.tvPrice.Text = model.Price;
            viewholder.tvPayType.Text = model.PayType;
            viewholder.tvDate.Text = model.Date;
            viewholder.tvTime.Text = model.Time;
            // The resource text is joined directly to the value with no separator, so any spacing
            // has to be part of the resource string. A null Subject shows just the prefix.
            viewholder.tvSubject.Text = context.GetString(Resource.String.paymentcoursenumber) + model.Subject;
            viewholder.tvReciver.Text = context.GetString(Resource.String.registeredownernumber) + model.Reciver;
            // The position is written after the texts are set; nothing in this adapter reads it
            // before a click.
            viewholder.ItemView.Tag = position;
        }

        public override int ItemCount => paymentList.Count;

        public class PaymentListViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvDate;
            internal WelnenexTextView tvTime;
            internal WelnenexTextView tvPrice;
            internal WelnenexTextView tvSubject;
            internal WelnenexTextView tvReciver;
            internal WelnenexTextView tvPayType;

            public PaymentListViewHolder(PaymentListAdapter paymentListAdapter, View itemView) : base(itemView)
            {
                // Each lookup expects item_payment_list to contain a WelnenexTextView with this
                // id. If the id is missing the field stays null, and binding then throws.
                tvDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDate);
                tvTime = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTime);
                tvPrice = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvPrice);
                tvSubject = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvSubject);
                tvReciver = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvReciver);
                tvPayType = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvPayType);

                itemView.Click += (s, e) =>
                    {
                        var item = s as View;
                        var index = (int)item.Tag;
                    };
            }
        }
    }
}
