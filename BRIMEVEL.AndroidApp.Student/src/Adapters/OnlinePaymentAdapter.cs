/*
 * Binds a list of OnlinePaymentModel items to rows that show a description, date, price, an
 * optional discount button, a badge and a selection switch. The user toggles each row's IsSelected
 * flag with the switch or by tapping the row. OnBindViewHolder stores the row position in
 * ItemView.Tag, and the view holder's handlers use it to reach back into the adapter's list, so
 * every toggle writes straight into the model. Selection changes are reported through
 * OnSelectionChanged, and discount taps through OnBtnDiscountClicked with that row's model. While
 * Enabled is false, switch changes are reverted from the model and row taps are ignored.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class OnlinePaymentAdapter : RecyclerView.Adapter, ICanEnableAdapter
    {
        List<OnlinePaymentModel> list;
        readonly LayoutInflater inflater;
        public event SelectionChangedHandler OnSelectionChanged;
        public event OnBtnDiscountClickedHandler OnBtnDiscountClicked;
        /// <summary>
        /// The view holder's switch and row handlers check this flag at event time. The setter only
        /// stores the value and does not rebind rows already on screen.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (value == enabled) return;
                enabled = value;
            }
        }
        bool enabled = true;

        /// <summary>
        /// Vahed is appended after the formatted price with one space between them, so a null value
        /// leaves a trailing space.
        /// </summary>
        public string Vahed { get; set; }

        public OnlinePaymentAdapter(Context context, List<OnlinePaymentModel> list)
        {
            this.list = list;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var noteView = inflater.Inflate(Resource.Layout.item_OnlinePayment, parent, false);
            var viewModel = new OnlinePaymentViewHolder(this, noteView);
            return viewModel;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewholder = holder as OnlinePaymentViewHolder;
            // Every click handler in the view holder looks up its model through this Tag, so it
            // must be refreshed on each bind of a recycled holder.
            viewholder.ItemView.Tag = position;
            var model = list[position];

            viewholder.tvDesc.Text = model.Desc;
            viewholder.tvDate.Text = model.Date.ToPersianNumber();
            // "N0" drops decimals and adds group separators, so in a comma-grouping culture
            // 1250000 becomes "1,250,000" before ToPersianNumber and the Vahed suffix are applied.
            viewholder.tvPrice.Text = $"{model.Price.ToString("N0").ToPersianNumber()} {Vahed}";
            viewholder.btnDiscountCode.Visibility = model.ShowDiscount ? ViewStates.Visible : ViewStates.Gone;
            // Invisible rather than Gone keeps the badge's space in the layout when Tag is null or
            // empty.
            viewholder.tvBadge.Visibility = string.IsNullOrEmpty(model.Tag) ? ViewStates.Invisible : ViewStates.Visible;
            viewholder.tvBadge.Text = model.Tag;
            // Tag already points at this row, so if setting Checked fires CheckedChange, the
            // handler writes back the model's own value. OnSelectionChanged is still raised in
            // that case when Enabled is true.
            viewholder.swSelect.Checked = model.IsSelected;
        }

        public override int ItemCount => list.Count;

        public delegate void SelectionChangedHandler();
        public delegate void OnBtnDiscountClickedHandler(OnlinePaymentModel model);

        public class OnlinePaymentViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvDesc;
            internal WelnenexTextView tvDate;
            internal WelnenexTextView tvPrice;
            internal WelnenexTextView btnDiscountCode;
            internal WelnenexTextView tvBadge;
            internal SwitchCompat swSelect;

            public OnlinePaymentViewHolder(OnlinePaymentAdapter adapter, View itemView) : base(itemView)
            {
                tvDesc = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDesc);
                tvDate = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvDate);
                btnDiscountCode = itemView.FindViewById<WelnenexTextView>(Resource.Id.btnDiscountCode);
                tvPrice = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvPrice);
                tvBadge = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvBadge);
                swSelect = itemView.FindViewById<SwitchCompat>(Resource.Id.swSelect);

                // When disabled, the switch is forced back to the model value. That assignment
                // fires CheckedChange once more, lands in this same branch with an equal value and
                // stops there.
                swSelect.CheckedChange += (s, e) =>
                    {
                        if (adapter.Enabled)
                        {
                            var pos = (int)itemView.Tag;
                            adapter.list[pos].IsSelected = swSelect.Checked;
                            adapter.OnSelectionChanged?.Invoke();
                        }
                        else
                        {
                            var pos = (int)itemView.Tag;
                            swSelect.Checked = adapter.list[pos].IsSelected;
                        }
                    };
                btnDiscountCode.Click += (s, e) => { var pos = (int)itemView.Tag; var model = adapter.list[pos]; adapter.OnBtnDiscountClicked?.Invoke(model); };
                // A row tap flips the model flag and then sets the switch to it. Because the state
                // changes, CheckedChange fires, and the handler above raises OnSelectionChanged.
                itemView.Click += (s, e) =>
                {
                    if (adapter.Enabled)
                    {
                        var pos = (int)itemView.Tag;

                        adapter.list[pos].IsSelected = !adapter.list[pos].IsSelected;
                        swSelect.Checked = adapter.list[pos].IsSelected;
                    }
                };
            }
        }
    }
}
