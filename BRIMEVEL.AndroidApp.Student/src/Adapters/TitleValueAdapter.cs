/*
 * Shows rows that each have a title and a value, with an optional action button and an optional
 * switch. A button tap raises OnBtnItemClick with the row's model. Toggling a switch raises
 * OnWalletCheckedChanged or OnPackCheckedChanged, depending on the row's Key. The Enabled property
 * hides every button, or restores them by comparing each row's Key with ButtonsKeys. ButtonsKeys
 * is taken once, in the constructor, from the rows whose ButtonVisible was true. A Tag flag on the
 * switch lets the handler tell the user's toggles apart from the ones made while binding.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class TitleValueAdapter : RecyclerView.Adapter, ICanEnableAdapter
    {
        public delegate void TitleValueClickHandler(TitleValueModel model);
        public delegate void TitleValueCheckedChanged(bool @checked);
        public event TitleValueClickHandler OnBtnItemClick;
        public event TitleValueCheckedChanged OnWalletCheckedChanged;
        public event TitleValueCheckedChanged OnPackCheckedChanged;

        private bool enabled = true;
        /// <summary>
        /// The setter does nothing when the value is unchanged. Otherwise it rewrites ButtonVisible
        /// on every model and rebinds all rows. Enabling restores buttons for every row whose Key
        /// is in ButtonsKeys, so all rows that share such a key get their buttons back.
        /// </summary>
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (value == enabled)
                {
                    return;
                }

                enabled = value;

                if (enabled)
                {
                    items.ForEach(x => x.ButtonVisible = ButtonsKeys.Contains(x.Key));

                    NotifyDataSetChanged();
                }
                else
                {
                    items.ForEach(x => x.ButtonVisible = false);

                    NotifyDataSetChanged();
                }
            }
        }

        protected List<TitleValueModel> items;
        private readonly LayoutInflater inflater;
        /// <summary>
        /// Snapshot taken at construction. If a caller later changes ButtonVisible on a model, this
        /// set does not change, and the next time Enabled is set to true it wins over the caller's
        /// change.
        /// </summary>
        private string[] ButtonsKeys;

        public TitleValueAdapter(Context context, List<TitleValueModel> items)
        {
            this.items = items;
            // For example, rows A (button shown), B (hidden) and C (shown) give ["A", "C"].
            ButtonsKeys = items.Where(x => x.ButtonVisible).Select(x => x.Key).ToArray();
            this.inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = this.inflater.Inflate(Resource.Layout.title_value_row_item, parent, false);

            var viewHolder = new TitleValueViewHolder(this, itemView);

            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is TitleValueViewHolder viewHolder)
            {
                var item = this.items[position];

                // The button and switch handlers read this position back to find the model,
                // because they are attached once per holder.
                viewHolder.ItemView.Tag = position;

                viewHolder.tvTitle.Text = item.Title;

                viewHolder.tvValue.Text = item.Value;

                viewHolder.btnItem.Visibility = item.ButtonVisible ? ViewStates.Visible : ViewStates.Gone;

                if (item.CheckedBoxVisible)
                {
                    viewHolder.switchSelect.Visibility = ViewStates.Visible;
                    viewHolder.switchSelect.Text = item.ButtonText;
                    // Tag 0 marks the Checked assignment below as programmatic, so the
                    // CheckedChange handler ignores it. Tag is then set back to 1 so that later
                    // user toggles are reported.
                    viewHolder.switchSelect.Tag = 0;
                    viewHolder.switchSelect.Checked = item.CheckedBoxValue;
                    viewHolder.switchSelect.Tag = 1;
                }
                else
                {
                    viewHolder.switchSelect.Visibility = ViewStates.Gone;
                }

                // This sets the button's visibility a second time, together with its text, so this
                // block decides the button's final state.
                if (item.ButtonVisible)
                {
                    viewHolder.btnItem.Visibility = ViewStates.Visible;
                    viewHolder.btnItem.Text = item.ButtonText;
                }
                else
                {
                    viewHolder.btnItem.Visibility = ViewStates.Gone;
                }
            }
        }

        public override int ItemCount
        {
            get { return this.items.Count; }
        }

        public class TitleValueViewHolder : RecyclerView.ViewHolder
        {
            public WelnenexTextView tvTitle;
            public WelnenexTextView tvValue;
            public Button btnItem;
            public AndroidX.AppCompat.Widget.SwitchCompat switchSelect;

            public TitleValueViewHolder(TitleValueAdapter adapter, View itemView) : base(itemView)
            {
                this.tvTitle = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvItemTitle);
                this.tvValue = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvItemValue);
                this.btnItem = (Button)itemView.FindViewById(Resource.Id.btnItem);
                this.switchSelect = (AndroidX.AppCompat.Widget.SwitchCompat)itemView.FindViewById(Resource.Id.switchSelect);

                // The font is applied once when the holder is created, not on each bind.
                this.btnItem.Typeface = FontSystem.Get_iran_sans(itemView.Context);

                btnItem.Click += (object sender, EventArgs e) =>
                {
                    var model = adapter.items[(int)(itemView.Tag)];

                    adapter.OnBtnItemClick?.Invoke(model);
                };

                switchSelect.CheckedChange += (object ss, CompoundButton.CheckedChangeEventArgs ee) =>
                {
                    // Only a Tag of 1 passes, which means the change came from the user rather
                    // than from OnBindViewHolder.
                    if ((int)((ss as AndroidX.AppCompat.Widget.SwitchCompat).Tag) == 1)
                    {
                        var model = adapter.items[(int)(itemView.Tag)];

                        // Only the "WALLET" and "PackPriceText" keys raise events; toggles on rows
                        // with any other key are ignored.
                        if (model.Key == "WALLET")
                        {
                            adapter.OnWalletCheckedChanged?.Invoke(ee.IsChecked);
                        }
                        else if (model.Key == "PackPriceText")
                        {
                            adapter.OnPackCheckedChanged?.Invoke(ee.IsChecked);
                        }
                    }
                };
            }
        }
    }
}
