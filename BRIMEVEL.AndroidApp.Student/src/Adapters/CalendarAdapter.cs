/*
 * Shows a list of Persian-calendar day cells for the date picker dialog and grows it by a month at
 * a time in both directions. Binding the first row asks the dialog's GetCalendar for the previous
 * month and prepends it. Binding the row 30 from the end asks for the next month and appends it.
 * Both inserts are posted through the attached RecyclerView. The dates list is shared with every
 * view holder, which reads a row by its adapter position and raises OnDateClick with that row's
 * date string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Fragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Exception = Java.Lang.Exception;
using Object = Java.Lang.Object;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    //معرفی قالب نمایش 
    class CalendarAdapter : RecyclerView.Adapter
    {
        //متغیرهای محلی 
        private DialogFrag_DatePicker context;
        /// <summary>
        /// Shared with the holders and changed by the posted inserts, so anyone holding this list
        /// also sees the added months.
        /// </summary>
        public List<CalendarModel> dates;
        LayoutInflater inflater;
        private int layoutId;
        private Color white;
        Color black;
        /// <summary>
        /// Counter handed to description rows as PriorityForScroll. It only grows, so every bind of
        /// such a row gets a larger number than any before, including a rebind of the same row.
        /// </summary>
        private long x = 0;
        /// <summary>
        /// Set when the adapter is attached; OnBindViewHolder posts its month inserts through it,
        /// so the attach must come before the first bind.
        /// </summary>
        private RecyclerView rv;

        /// <summary>
        /// Static, so every holder created afterwards applies the font loaded by the most recently
        /// constructed adapter.
        /// </summary>
        private static Typeface IranSans;

        /// <summary>
        /// Each holder reads its row index from its adapter position, which tracks inserted rows,
        /// so a click always resolves against the current contents of dates.
        /// </summary>
        public class CalendarViewHolder : RecyclerView.ViewHolder
        {

            internal TextView tvDay;

            public CalendarViewHolder(CalendarAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvDay = itemView.FindViewById<TextView>(Resource.Id.tvDay);
                    tvDay.Typeface = IranSans;
                    tvDay.Click += (s, e) =>
                    {
                        // The adapter position follows posted insertions; it has no value while
                        // the holder is not bound.
                        var postion = AdapterPosition;
                        if (postion == RecyclerView.NoPosition) return;
                        var value = adapter.dates[postion].Date;
                        if (value != null)
                        {
                            adapter.OnDateClick?.Invoke(value);
                        }
                    };
                }
                catch (Java.Lang.IndexOutOfBoundsException e) { }
            }
        }


        /// <summary>
        /// Receives the Date string of the clicked row; rows whose Date is null raise nothing.
        /// </summary>
        public delegate void DateClickEvent(string date);

        public event DateClickEvent OnDateClick;




        //متد سازنده
        public CalendarAdapter(DialogFrag_DatePicker context, List<CalendarModel> dates, int layoutId)
        {
            this.context = context;
            this.layoutId = layoutId;
            this.dates = dates;
            // The inflater and both colours are taken from the dialog's host activity, so the
            // dialog must be attached when the adapter is built.
            inflater = LayoutInflater.From(context.Activity);
            this.white = new Color(AndroidX.Core.Content.ContextCompat.GetColor(context.Activity, Resource.Color.white));
            this.black = new Color(AndroidX.Core.Content.ContextCompat.GetColor(context.Activity, Resource.Color.black));
            IranSans = FontSystem.Get_iran_sans(context.Context);
        }

        //در زمان ایجاد نمایش
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                View v = inflater.Inflate(layoutId, parent, false);
                CalendarViewHolder vh = new CalendarViewHolder(this, v);
                return vh;
            }
            catch (Java.Lang.IndexOutOfBoundsException e)
            {
                return null;

            }

        }

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            // Kept for posting the paging inserts from OnBindViewHolder.
            rv = recyclerView;
            base.OnAttachedToRecyclerView(recyclerView);
        }

        //در زمان بایند دادن نما
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                CalendarViewHolder myHolder = holder as CalendarViewHolder;
                // داده ی این سطر
                var item = dates[position];
                var count = dates.Count;
                // Reaching the top row loads the previous month. After the insert a new row sits
                // at position 0, so scrolling up to it again loads one more month.
                if (position == 0)
                {
                    // First needs at least one row with a Date. The earliest one picks the month
                    // to step back from: it is converted to Gregorian for
                    // PersianCalendar.AddMonths and then back to Shamsi.
                    var dateIn = dates.Where(x => x.Date != null).OrderBy(x => x.Date).First().Date;
                    var prependItems = context.GetCalendar(new System.Globalization.PersianCalendar().AddMonths(dateIn.ToMiladi(), -1).ToShamsi(), false);
                    // The insert and its notification are posted together because RecyclerView
                    // forbids structural changes during a bind pass.
                    rv.Post(() =>
                    {
                        dates.InsertRange(0, prependItems);
                        NotifyItemRangeInserted(0, prependItems.Count);
                    });
                }
                else if (position == count - 30)
                {
                    // Binding the row 30 from the end loads the next month; with 90 rows that is
                    // row 60. When count is 30 the target is 0, which the first branch takes, and
                    // below 30 it never matches.
                    var dateIn = dates.Where(x => x.Date != null).OrderBy(x => x.Date).Last().Date;
                    var list = context.GetCalendar(new System.Globalization.PersianCalendar().AddMonths(dateIn.ToMiladi(), 1).ToShamsi(), false);
                    rv.Post(() =>
                    {
                        // sp is taken before AddRange, so the range begins at the first new row.
                        int sp = dates.Count;
                        dates.AddRange(list);
                        NotifyItemRangeInserted(sp, list.Count);
                    });
                }

                myHolder.tvDay.Text = item.Day;
                // Padding is reset on every bind because a recycled holder may still carry the
                // wider padding given to description rows below.
                myHolder.tvDay.SetPadding(5, 0, 5, 0);
                if(item.Selected)
                {
                    myHolder.tvDay.SetBackgroundResource(Resource.Drawable.bg_selecte_date);
                    myHolder.tvDay.SetTextColor(white);

                }
                else
                {

                    myHolder.tvDay.SetTextColor(black);
                    // Among unselected rows, a null Date marks a cell that is not a day.
                    // Description cells get the disabled look and a scroll priority; other blanks
                    // get no background.
                    if (item.Date == null)
                    {
                        if (item.IsDesc)
                        {
                            ++x;
                            item.PriorityForScroll = x;
                            myHolder.tvDay.SetBackgroundResource(Resource.Drawable.bg_day_disable);
                            myHolder.tvDay.SetPadding(40,0,40,0);

                        }
                        else
                        {
                            myHolder.tvDay.Background = null;
                        }
                    }
                    else
                    {
                        myHolder.tvDay.SetBackgroundResource(Resource.Drawable.bg_date);
                    }
                }
            }
            catch (Java.Lang.IndexOutOfBoundsException e)
            {

            }



        }



        /// <summary>
        /// Reads the live list, so the count changes together with the posted inserts and their
        /// range notifications.
        /// </summary>
        public override int ItemCount
        {
            get
            {

                return dates.Count;

            }
        }
    }
}
