/*
 * Presents a test question's answer options as radio buttons. Across the model list at most one
 * option has Checked set, and the current choice is published through CheckedItem and ItemChanged.
 * Binding copies each model's Checked state into its button while the button's Tag is -1, so the
 * holder's handlers ignore that programmatic change; the Tag is then set back to 1. A user check
 * clears every model, marks the tapped one, refreshes the whole list and raises ItemChanged with
 * it. A later click on the already checked option clears the selection and raises ItemChanged with
 * null.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.OnlineTest;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Adapters.OnlineTest
{
    public class OnlineTestOptionAnswerAdapter  : RecyclerView.Adapter
    {
        List<OnlineTestAnswerOptionModel> Answers;
        Android.Content.Context _context;
        /// <summary>
        /// Read once from preferences when the adapter is built; every holder uses it to set the
        /// button's layout direction.
        /// </summary>
        bool isRtl;   
        public event Action<OnlineTestAnswerOptionModel> ItemChanged;
        /// <summary>
        /// Set to the newly checked model, or to null after a deselect; it is updated together with
        /// ItemChanged.
        /// </summary>
        public OnlineTestAnswerOptionModel CheckedItem { get; set; }

        public OnlineTestOptionAnswerAdapter(Android.Content.Context context,List<OnlineTestAnswerOptionModel> answers)
        {
            Answers = answers;
            _context = context;
            isRtl = PreferencesManager.IsRtl;
        }

        public override int ItemCount => Answers.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vholder = holder as OnlineTestOptionAnswerViewHolder;
            var item = Answers[position];

            vholder.ItemView.Tag = position;

            vholder.rbtnAnswer.Text = item.Title;

            // Tag -1 marks a programmatic change, so both handlers return early while Checked is
            // being synced from the model.
            vholder.rbtnAnswer.Tag = -1;
            // Assigning only when the value differs avoids raising CheckedChange at all in the
            // common case.
            if (vholder.rbtnAnswer.Checked != item.Checked) {vholder.rbtnAnswer.Checked = item.Checked;}
            vholder.rbtnAnswer.Tag = 1;

            // The background follows the button state, which now equals item.Checked.
            if (vholder.rbtnAnswer.Checked)
            {
                vholder.rbtnAnswer.SetBackgroundResource(Resource.Drawable.rad_bg_selected);
            }
            else
            {
                vholder.rbtnAnswer.SetBackgroundResource(Resource.Drawable.rad_bg_unselected);
            }
        }

        public override long GetItemId(int position)
        {
            return Answers[position].Id;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
           
            var itemView = LayoutInflater.From(_context).Inflate(Resource.Layout.item_online_test_answer_option, parent, false);
            var Viewholder = new OnlineTestOptionAnswerViewHolder(this,itemView);
            return Viewholder;
            
        }

        public class OnlineTestOptionAnswerViewHolder : RecyclerView.ViewHolder
        {
            public RadioButton rbtnAnswer;
            public LinearLayout llMain;
            public OnlineTestOptionAnswerAdapter Adapter;
            /// <summary>
            /// Set from the Tag (1) when the user checks this button and reset to 0 shortly
            /// afterwards; RbtnAnswer_Click uses it to tell the click that just checked the button
            /// from a later click on an already checked one.
            /// </summary>
            long clickedId;
            public OnlineTestOptionAnswerViewHolder(OnlineTestOptionAnswerAdapter adapter, View itemView) : base(itemView)
            {
                Adapter = adapter;
                rbtnAnswer = itemView.FindViewById<RadioButton>(Resource.Id.rbtnAnswer);
                llMain = itemView.FindViewById<LinearLayout>(Resource.Id.llMain);
                rbtnAnswer.CheckedChange += RbtnAnswer_CheckedChange;
                rbtnAnswer.Click += RbtnAnswer_Click;
                rbtnAnswer.LayoutDirection = adapter.isRtl? Android.Views.LayoutDirection.Rtl : Android.Views.LayoutDirection.Ltr;
            }

            /// <summary>
            /// Android checks a RadioButton before it runs the click listener, so a tap on an
            /// unchecked option reaches here with clickedId already equal to the Tag and returns.
            /// Only a click more than the reset delay after checking, that is a tap on the option
            /// already selected, clears the selection.
            /// </summary>
            private void RbtnAnswer_Click(object sender, EventArgs e)
            {
                var param = sender as RadioButton;
                var scopeId = (long)param.Tag;
                if (scopeId == -1) { return; }

                if (param.Checked)
                {
                    if(scopeId == clickedId) { return; }
                    int itemPosition = (int)ItemView.Tag;

                    // Unchecks the tapped button directly, because a RadioButton does not uncheck
                    // itself when clicked.
                    param.Checked = false;

                    Adapter.Answers.ForEach(x => { x.Checked = false;  });
                    Adapter.CheckedItem = null;
                    Adapter.NotifyDataSetChanged();
                    // Subscribers receive null to mean no option is selected.
                    Adapter.ItemChanged(null);

                }
            }

            /// <summary>
            /// Runs for both user checks and unchecks; only checks made while the Tag is not -1
            /// update the models.
            /// </summary>
            private void RbtnAnswer_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                var param = sender as RadioButton;
                var scopeId = (long)param.Tag;
                if (scopeId == -1) { return; }
                if (e.IsChecked)
                {
                    clickedId = scopeId;
                    int itemPosition = (int)ItemView.Tag;
                    // Clearing all flags first keeps a single selected option across the list,
                    // since each row's button sits in its own layout.
                    Adapter.Answers.ForEach(x => {  x.Checked = false; });
                    var item = Adapter.Answers[itemPosition];
                    item.Checked = true;
                    Adapter.CheckedItem = item;
                    // Rebinds every row so other buttons are unchecked through the Tag -1 path.
                    Adapter.NotifyDataSetChanged();
                    Adapter.ItemChanged(item);
                   
                    // After 14 ms clickedId goes back to 0, so a later click on this checked
                    // button is treated as a deselect by RbtnAnswer_Click.
                    ItemView.PostDelayed(() =>
                    {
                        clickedId = 0;
                     } ,14);

                }
            }
        }


    }
}
