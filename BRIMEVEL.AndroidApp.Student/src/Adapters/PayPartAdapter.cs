/*
 * Shows a list of payment-part records in a RecyclerView. OnCreateViewHolder inflates a row and
 * builds a holder that finds its views, applies the Iran Sans font and saves the layout's default
 * drawables. OnBindViewHolder fills the texts, resets the row's visuals to those saved defaults,
 * then overrides them by status. The row position is kept in the item view's Tag, so a click on
 * the row or its pay button can find the model and raise OnClicked.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class PayPartAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Receives the model at the clicked row's position, whether the click was on the whole row
        /// or on the pay button.
        /// </summary>
        public event Action<PayPartListModel> OnClicked;

        private Context context;
        /// <summary>
        /// Binding and click handling both index into this list by position.
        /// </summary>
        private List<PayPartListModel> models;
        public PayPartAdapter(Context context, List<PayPartListModel> Model)
        {
            this.context = context;
            this.models = Model;
        }

        /// <summary>
        /// Item ids equal positions, so an id follows the slot and not the record if the list is
        /// reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because the RecyclerView adds the row view itself.
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.item_row_paypart_history, parent, false);
            var ch = new PayPartViewHolder(this, view);
            return ch;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            PayPartViewHolder vh = holder as PayPartViewHolder;
            var item = models[position];

            // The Tag is rewritten on every bind, so a recycled holder reports its current row.
            // For example, a holder first bound at 3 and later rebound at 7 raises OnClicked with
            // models[7].
            vh.ItemView.Tag = position;
            vh.txt_date.Text = item.Date.ToPersianNumberIfNeed();
            vh.txt_desc.Text = item.Desc;
            vh.txt_price.Text = item.PriceText.ToPersianNumberIfNeed();
            vh.txt_status.Text = item.Status;

            // Only modes 1 and 0 set the status icon, line colour and, for 0, the pay button
            // background. Other values keep the layout's defaults.
            vh.btn_pay.Background = vh.defaultPayBg?.NewDrawable();
            // Together with the pay-button line above, these resets undo the red or orange styling
            // that a recycled holder may keep from an earlier row. NewDrawable gives each row its
            // own drawable instance, and a missing default leaves null.
            vh.iv_status_icon.SetImageDrawable(vh.defaultStatusIcon?.NewDrawable());
            vh.status_line.Background = vh.defaultLineBg?.NewDrawable();
            if (item.Status_Mode == 1)
            {
                vh.iv_status_icon.SetImageResource(Resource.Drawable.ic_error);
                vh.status_line.SetBackgroundColor(Color.Red);
            }
            else if (item.Status_Mode == 0)
            {
                vh.btn_pay.SetBackgroundResource(Resource.Drawable.ic_gray_box_active);
                vh.iv_status_icon.SetImageResource(Resource.Drawable.ic_dowload_file);
                vh.status_line.SetBackgroundColor(Color.Orange);
            }

            // Payable sets the pay icon on its own, separate from Status_Mode.
            if (item.Payable)
                vh.iv_pay.SetImageResource(Resource.Drawable.ic_error);
            else
                vh.iv_pay.SetImageResource(Resource.Drawable.ic_check_circle);
        }

        public override int ItemCount => models.Count;


        public class PayPartViewHolder : RecyclerView.ViewHolder
        {
            public TextView txt_number, txt_desc, txt_price, txt_date, txt_status;
            public ImageView iv_status_icon, iv_pay;
            public LinearLayout btn_pay;
            public View status_line;
            /// <summary>
            /// These are captured once from the freshly inflated layout so that each bind can
            /// restore them.
            /// </summary>
            public Drawable.ConstantState defaultPayBg, defaultStatusIcon, defaultLineBg;
            public Typeface IranSans;
            private PayPartAdapter Adapter;
            public PayPartViewHolder(PayPartAdapter adapter, View itemView)
                : base(itemView)
            {

                IranSans = FontSystem.Get_iran_sans(itemView.Context);
                Adapter = adapter;
                ItemView.SetBackgroundResource(Resource.Drawable.box_bg);

                txt_desc = itemView.FindViewById<TextView>(Resource.Id.txt_desc);
                txt_desc.SetTypeface(IranSans, TypefaceStyle.Bold);

                txt_price = itemView.FindViewById<TextView>(Resource.Id.txt_price);
                txt_price.Typeface = IranSans;

                txt_date = itemView.FindViewById<TextView>(Resource.Id.txt_date);
                txt_date.Typeface = IranSans;

                txt_status = itemView.FindViewById<TextView>(Resource.Id.txt_status);
                txt_status.Typeface = IranSans;

                iv_pay = itemView.FindViewById<ImageView>(Resource.Id.iv_pay);

                btn_pay = itemView.FindViewById<LinearLayout>(Resource.Id.btn_pay);
                status_line = itemView.FindViewById<View>(Resource.Id.status_line);

                iv_status_icon = itemView.FindViewById<ImageView>(Resource.Id.iv_status_icon);

                defaultPayBg = btn_pay.Background?.GetConstantState();
                defaultStatusIcon = iv_status_icon.Drawable?.GetConstantState();
                defaultLineBg = status_line.Background?.GetConstantState();

                // Both click handlers share this action. It reads the Tag at click time, so it
                // follows any rebinding after the holder was built.
                Action act = () =>
                {
                    int position = (int)ItemView.Tag;
                    var currentNews = adapter.models[position];
                    adapter.OnClicked(currentNews);
                };
                btn_pay.Click += delegate
                {
                    act();
                };
                ItemView.Click += delegate
                {
                    act();
                };
            }
        }
    }
}
