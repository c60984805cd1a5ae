/*
 * Lists CourseOfflineModel courses with duration, practice, test and session counts, a price label
 * and the entry price, and raises ItemClick when a course's register card is tapped.
 * OnBindViewHolder formats each number with ToPersianNumber. It substitutes resource strings for
 * zero practice or test counts, a zero price, and the per-session versus total price label.
 * Binding the last row raises OnScrollEnded. The card click finds its model through the position
 * that binding stores in ItemView.Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class UnRegisteredOfflineClassAdapter : RecyclerView.Adapter
    {
        public List<CourseOfflineModel> items;
        private Context context;
        public class UnRegisteredOfflineClassViewHolder : RecyclerView.ViewHolder
        {
            public TextView tvClock { get; set; }
            public TextView tvTask { get; set; }
            public TextView tvTest { get; set; }
            public TextView tvMoney { get; set; }
            public TextView tvSession { get; set; }
            public TextView tvMoneySession { get; set; }
            public TextView tvTitle { get; set; }
            public CardView cvRegister { get; set; }
            public UnRegisteredOfflineClassViewHolder(UnRegisteredOfflineClassAdapter adapter, View itemview) : base(itemview)
            {
                tvClock = itemview.FindViewById<TextView>(Resource.Id.tvClock);
                tvTask = itemview.FindViewById<TextView>(Resource.Id.tvTask);
                tvTest = itemview.FindViewById<TextView>(Resource.Id.tvTest);
                tvMoneySession = itemview.FindViewById<TextView>(Resource.Id.tvMoneySession);
                tvSession = itemview.FindViewById<TextView>(Resource.Id.tvSession);
                tvMoney = itemview.FindViewById<TextView>(Resource.Id.tvMoney);
                tvTitle = itemview.FindViewById<TextView>(Resource.Id.tvTitle);
                cvRegister = itemview.FindViewById<CardView>(Resource.Id.cvRegister);
                // base.ItemView is the view passed to this constructor, so its Tag holds the
                // position from the latest bind.
                cvRegister.Click += (sender, e) => { var model = adapter.items[(int)base.ItemView.Tag]; adapter.ItemClick?.Invoke(model); };
            }
        }

        /// <summary>
        /// On a List, LINQ's Count() returns the list's own Count without enumerating.
        /// </summary>
        public override int ItemCount => items.Count();
        public event OnScrollEndedHandler OnScrollEnded;
        public event System.Action<CourseOfflineModel> ItemClick;
        public UnRegisteredOfflineClassAdapter(Context myContext, List<CourseOfflineModel> data)
        {
            this.items = data;
            this.context = myContext;
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            var viewholder = holder as UnRegisteredOfflineClassViewHolder;
            var model = items[position];
            holder.ItemView.Tag = position;
            viewholder.tvClock.Text = model.SumDuration.ToPersianNumber();
            // PracticeCount goes through Convert.ToInt32, so a null value converts to 0 and shows
            // the tasklessnumber string. Otherwise the converted number is shown.
            if (Convert.ToInt32(model.PracticeCount) == 0)
                viewholder.tvTask.Text = context.Resources.GetString(Resource.String.tasklessnumber);
            else
                viewholder.tvTask.Text = Convert.ToInt32(model.PracticeCount).ToString().ToPersianNumber();
            // TestCount is compared directly, and zero shows the testlessnumber string instead of
            // a number.
            if (model.TestCount == 0)
                viewholder.tvTest.Text = context.Resources.GetString(Resource.String.testlessnumber);
            else
                viewholder.tvTest.Text = model.TestCount.ToString().ToPersianNumber();
            viewholder.tvSession.Text = model.SessionCount.ToString().ToPersianNumber();
            viewholder.tvTitle.Text = model.CourseName;
            // PayPerSession only picks the label; tvMoney shows EntryPrice in either case.
            if (model.PayPerSession)
                viewholder.tvMoneySession.Text = context.Resources.GetString(Resource.String.price_session_number);
            else
                viewholder.tvMoneySession.Text = context.Resources.GetString(Resource.String.totalpricenumber);
            // A zero price shows the free string. Any other price is cast to long, which drops
            // fractions, and then grouped by "#,#", so 1500000.75 becomes "1,500,000" in a
            // comma-grouping culture.
            if (model.EntryPrice == 0)
                viewholder.tvMoney.Text = context.Resources.GetString(Resource.String.free);
            else
                viewholder.tvMoney.Text = ((long)model.EntryPrice).ToString("#,#").ToPersianNumber();
            // IndexOf searches by equality from the start of the list. For distinct items this
            // matches position == Count - 1, so OnScrollEnded fires every time the last row is
            // bound, including rebinds after scrolling back to it.
            if (items.IndexOf(model) == items.Count - 1)
                OnScrollEnded?.Invoke();
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The inflater is taken from the parent's context; the stored context is used only for
            // resource strings.
            var itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.item_UnregisteredOfflineClass, parent, false);
            UnRegisteredOfflineClassViewHolder dvh = new UnRegisteredOfflineClassViewHolder(this, itemView);
            return dvh;
        }
        public delegate void OnScrollEndedHandler();
    }
}
