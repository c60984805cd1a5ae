/*
 * Shows OnlineRegisterReserveClassModel entries with course name, start date, price and session
 * count, and turns a tap on the price into a payment request. The row position is stored in the
 * price view's Tag rather than the item view's. The view holder's price click handler reads it
 * back with ToInt. It then builds a new PaymentListModel carrying only that row's Price and
 * CodedId and raises OnPayClick with it.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class ReserveClassAdapter : RecyclerView.Adapter
    {
        private Context context;
        LayoutInflater inflater;
        public event OnPayClickEvent OnPayClick;

        /// <summary>
        /// The empty list created here is replaced in the constructor, so the adapter ends up
        /// sharing the caller's list.
        /// </summary>
        List<OnlineRegisterReserveClassModel> RvClasses = new List<OnlineRegisterReserveClassModel>();

        public ReserveClassAdapter(Context context, List<OnlineRegisterReserveClassModel> rvclass)
        {
            this.context = context;
            RvClasses = rvclass;
            inflater = LayoutInflater.From(this.context);
        }
        public override int ItemCount => RvClasses.Count;

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            var viewholder = holder as ReserveClassAdapterViewHolder;
            var model = RvClasses[position];
            // The price view is the only one with a click handler, so it alone carries the
            // position.
            viewholder.Price.Tag = position;
            viewholder.TermName.Text = model.Course_Name;
            viewholder.TermDate.Text = model.Start_date;
            viewholder.Price.Text = model.Price;
            viewholder.SessionCount.Text = model.Session_Count;
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = inflater.Inflate(Resource.Layout.item_reserve_term_class, parent, false);
            var viewModel = new ReserveClassAdapterViewHolder(this, itemView);
            return viewModel;
        }

        public class ReserveClassAdapterViewHolder : RecyclerView.ViewHolder
        {
            public TextView TermName;
            public TextView TermDate;
            public TextView SessionCount;
            public TextView Price;
            public ReserveClassAdapterViewHolder(ReserveClassAdapter adapter, View itemView) : base(itemView)
            {
                TermName = itemView.FindViewById<TextView>(Resource.Id.tvTermName);
                TermDate = itemView.FindViewById<TextView>(Resource.Id.tvTermDate);
                SessionCount = itemView.FindViewById<TextView>(Resource.Id.tvSessionCount);
                Price = itemView.FindViewById<TextView>(Resource.Id.tvPrice);

                // Each click creates a separate PaymentListModel. Only Price and CodedId are
                // copied from the tagged row; every other field keeps its default value.
                Price.Click += (a, c) => { var model = new PaymentListModel(); model.Price = adapter.RvClasses[Price.Tag.ToInt()].Price; model.CodedId = adapter.RvClasses[Price.Tag.ToInt()].CodedId; adapter.OnPayClick?.Invoke(model); };
            }
        }

        public delegate void OnPayClickEvent(PaymentListModel paymodel);
    }
}
