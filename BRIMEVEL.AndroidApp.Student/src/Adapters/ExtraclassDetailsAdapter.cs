/*
 * Lists the offered times of an extra class as numbered rows, with buttons to book a slot or
 * cancel a booking. Binding picks the visible button and the row background from the model's
 * Status and stores the position in the item view's Tag. Each holder's button handlers read that
 * Tag at tap time, raise BtnSubmitClick or BtnCancelClick with the model, and hide the pressed
 * control after a short delay. Because binding sets visibility in both branches, the next bind
 * shows the controls again according to Status.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using System.Collections.Generic;
using Android.Views;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Android.Widget;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class ExtraclassDetailsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised from the cancel button with the tapped view and its EventArgs.
        /// </summary>
        public event EventHandler<ExtraclassDetailsClickEvent> BtnCancelClick;

        /// <summary>
        /// Raised from the price or submit button with a null sender and a null BaseEvent.
        /// </summary>
        public event EventHandler<ExtraclassDetailsClickEvent> BtnSubmitClick;

        public class ExtraclassDetailsClickEvent
        {
            public EventArgs BaseEvent { get; set; }

            public ExtraclassDetailsModel ExtraclassDetails { get; set; }
        }

        private Context context;
        private List<ExtraclassDetailsModel> listExtraclass;
        private LayoutInflater inflater;
        /// <summary>
        /// Row background colours, resolved once in the constructor instead of on every bind.
        /// </summary>
        private Color colorWhite,colorCancelBG;


        public ExtraclassDetailsAdapter(Context context, List<ExtraclassDetailsModel> listExtraclass)
        {
            this.context = context;
            this.listExtraclass = listExtraclass;
            inflater = LayoutInflater.From(context);
            colorWhite = new Color(ContextCompat.GetColor(context, Resource.Color.colorwhite));
            colorCancelBG = new Color(ContextCompat.GetColor(context, Resource.Color.red_faint));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemview = inflater.Inflate(Resource.Layout.extraclass_details_row, parent, false);
            var holder = new ExtraclassDetailsViewHolder(this, itemview);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as ExtraclassDetailsViewHolder;
            var model = listExtraclass[position];
            // Status 0 shows the submit area on white; any other value shows the cancel button on
            // the faint red background. Both branches set every control, so a recycled holder
            // keeps nothing from its previous row.
            if (model.Status == 0)
            {
               viewHolder.rlSubmit.Visibility = ViewStates.Visible;
                    viewHolder.btnCancel.Visibility = ViewStates.Gone;
                viewHolder.ItemView.SetBackgroundColor(colorWhite);
            }
            else
            {
                viewHolder.rlSubmit.Visibility = ViewStates.Gone;
                viewHolder.btnCancel.Visibility = ViewStates.Visible;
                viewHolder.ItemView.SetBackgroundColor(colorCancelBG);
            }
            // Row numbers start at one, so position 0 shows "1".
            viewHolder.tvRowNumber.Text = (position + 1).ToString();
            viewHolder.tvPlace.Text = model.Place;
            viewHolder.tvFreeCount.Text = model.FreeCount;
            viewHolder.tvTime.Text = model.Time;
            viewHolder.tvDate.Text = model.Date;
            viewHolder.btnPrice.Text = model.Price;
            viewHolder.tvTeacher.Text =model.TeacherName;
            // The tap handlers read this position back to find the model of the row the holder is
            // showing.
            viewHolder.ItemView.Tag = position;
        }

        public override int ItemCount => listExtraclass.Count;

        public class ExtraclassDetailsViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvPlace;
            internal WelnenexTextView tvFreeCount;
            internal WelnenexTextView tvTime;
            internal WelnenexTextView tvDate;
            internal WelnenexTextView tvTeacher;
            internal TextView tvRowNumber;
            internal Button btnPrice, btnCancel, btnSubmit;

            internal RelativeLayout rlSubmit;
            public ExtraclassDetailsViewHolder(ExtraclassDetailsAdapter extraclassDetailsAdapter, View itemView) : base(itemView)
            {

                rlSubmit = itemView.FindViewById<RelativeLayout>(Resource.Id.rlSubmit);
                tvPlace = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvPlace);
                tvFreeCount = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvFreeCount);
                tvTime = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTime);
                tvDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDate);
                tvTeacher = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTeacher);
                tvRowNumber = itemView.FindViewById<TextView>(Resource.Id.tvRowNumber);
                btnPrice = itemView.FindViewById<Button>(Resource.Id.btnPrice);
                // The Iran Sans typeface is applied to the three buttons once per holder rather
                // than on each bind.
                btnPrice.SetTypeface(FontSystem.Get_iran_sans(extraclassDetailsAdapter.context), Android.Graphics.TypefaceStyle.Normal);
                btnCancel = itemView.FindViewById<Button>(Resource.Id.btnCancel);
                btnCancel.SetTypeface(FontSystem.Get_iran_sans(extraclassDetailsAdapter.context), Android.Graphics.TypefaceStyle.Normal);
                btnSubmit = itemView.FindViewById<Button>(Resource.Id.btnSubmit);
                btnSubmit.SetTypeface(FontSystem.Get_iran_sans(extraclassDetailsAdapter.context), Android.Graphics.TypefaceStyle.Normal);

                // Booking logic shared by the price and submit buttons, so a tap on either behaves
                // the same way.
                Action bookingAction = () =>
                {
                    // Hides btnSubmit's parent after 150 ms on the main looper. The event below is
                    // raised first, within the same tap.
                    new Handler(Looper.MainLooper).PostDelayed(() =>
                    {
                        (btnSubmit.Parent as ViewGroup).Visibility = ViewStates.Gone;
                    }, 150);
                    var pos = (int)itemView.Tag;
                    var extraclass = extraclassDetailsAdapter.listExtraclass[pos];
                    // Raises BtnSubmitClick with the model of the row at the position the holder
                    // shows when tapped.
                    extraclassDetailsAdapter.BtnSubmitClick(null, new ExtraclassDetailsClickEvent() { BaseEvent = null, ExtraclassDetails = extraclass });
                };
                btnPrice.Click += (s, e) =>
                {
                    bookingAction();
                };
                btnSubmit.Click += (s, e) =>
                {
                    bookingAction();
                };
                
                btnCancel.Click += (s, e) =>
                {
                    // Hides the cancel button after 150 ms on the main looper; BtnCancelClick
                    // below runs first, within the same tap.
                    new Handler(Looper.MainLooper).PostDelayed(() =>
                    {
                        btnCancel.Visibility = ViewStates.Gone;
                    }, 150);
                    // The position is read at tap time, so the event reports the row the holder is
                    // showing now.
                    var pos = (int)itemView.Tag;
                    var extraclass = extraclassDetailsAdapter.listExtraclass[pos];
                    extraclassDetailsAdapter.BtnCancelClick(s, new ExtraclassDetailsClickEvent() { BaseEvent = e, ExtraclassDetails = extraclass });
                };
            }
        }
    }
}
