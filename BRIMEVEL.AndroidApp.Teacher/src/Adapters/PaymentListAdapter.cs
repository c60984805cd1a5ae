/*
 * Shows payments with their price, description and date, and forwards a tapped payment to the
 * hosting context. The context passed in must implement IPaymentListAdapter. The constructor
 * stores it as the click target and throws if it does not implement the interface. Each holder
 * looks up its model through the row position that binding stores in the Tag. Failures in binding,
 * in holder creation and in clicks are logged through ErrorManager and are not propagated.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class PaymentListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Implemented by the context given to the constructor, which receives the tapped payment.
        /// </summary>
        public interface IPaymentListAdapter
        {
            void OnClickPayment(PaymentListModel model);
        }

        Context context;
        List<PaymentListModel> paymentList;
        LayoutInflater inflater;
        /// <summary>
        /// Set only in the constructor from the context itself, so it is never null once
        /// construction succeeds.
        /// </summary>
        IPaymentListAdapter iPaymentListAdapter;

        public PaymentListAdapter(Context context, List<PaymentListModel> paymentList)
        {
            this.context = context;
            this.paymentList = paymentList;
            inflater = LayoutInflater.From(context);

            // Throwing here makes construction fail at once, rather than at the first tap.
            if (context is IPaymentListAdapter)
                iPaymentListAdapter = (IPaymentListAdapter)context;
            else
                throw new Java.Lang.RuntimeException("context is not instance of IPaymentListAdapter");
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.recycler_item_payment_list, parent, false);
            PaymentListViewHolder vh = new PaymentListViewHolder(this, view);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                PaymentListViewHolder vh = holder as PaymentListViewHolder;
                PaymentListModel model = paymentList[position];

                // The price string is shown in the view named tvTitle.
                vh.tvTitle.Text = model.Price;
                vh.tvDesc.Text = model.Desc;
                vh.tvDate.Text = model.Date;
                // The click handler reads this position to find the tapped payment in paymentList.
                vh.ItemView.Tag = position;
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

        public override int ItemCount { get { return paymentList.Count; } }

        #region view holder
        public class PaymentListViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvDesc;
            internal WelnenexTextView tvDate;

            public PaymentListViewHolder(PaymentListAdapter paymentListAdapter, View itemView) : base(itemView)
            {
                // Exceptions are logged and the constructor still returns, so the holder exists
                // even if the lookups or the click wiring did not finish.
                try
                {
                    tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                    tvDesc = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDesc);
                    tvDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDate);

                    itemView.Click += (s, e) =>
                    {
                        try
                        {
                            View view = s as View;
                            int position = (int)view.Tag;
                            // If the row is tapped before its first bind, the Tag is null and the
                            // cast throws. The exception is caught and logged.
                            paymentListAdapter.iPaymentListAdapter.OnClickPayment(paymentListAdapter.paymentList[position]);
                        }
                        catch (Java.Lang.Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                        catch (Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                    };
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
        #endregion
    }
}
