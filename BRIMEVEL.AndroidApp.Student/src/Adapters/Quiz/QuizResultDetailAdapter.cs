/*
 * Shows the join attempts of one quiz result as numbered rows with start and end times, an
 * optional score and a details button. QuizResultAdapter creates this adapter for a nested list
 * and subscribes to ItemClicked to open the chosen attempt. Binding keeps each row's position in
 * the details button's Tag, and clicks on either the button or the row use that Tag to find the
 * model. Exceptions from holder setup, binding and clicks are logged through ErrorManager and not
 * rethrown.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.Quiz;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Adapters.Quiz
{
    public class QuizResultDetailAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The caller's list reference; the click handler indexes it with the position from the
        /// button's Tag.
        /// </summary>
        public List<QuizJoinModel> Items;
        LayoutInflater inflater;

        /// <summary>
        /// Receives the join model of the clicked row; QuizResultAdapter's holder subscribes right
        /// after creating this adapter.
        /// </summary>
        public event Action<QuizJoinModel> ItemClicked;

        public QuizResultDetailAdapter(Android.Content.Context context, List<QuizJoinModel> items)
        {
            Items = items;
            inflater = LayoutInflater.From(context);
        }
        public class QuizResultDetailViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvStart;
            internal TextView tvEnd;
            internal TextView tvRow;
            internal Button btnDetails;
            internal LinearLayout llScore;
            internal Button btnScore;

            /// <summary>
            /// The adapter is captured by the click lambda so it can reach Items and ItemClicked.
            /// </summary>
            public QuizResultDetailViewHolder(QuizResultDetailAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvStart = itemView.FindViewById<TextView>(Resource.Id.tvStart);
                    tvEnd = itemView.FindViewById<TextView>(Resource.Id.tvEnd);
                    tvRow = itemView.FindViewById<TextView>(Resource.Id.tvRow);
                    btnScore = itemView.FindViewById<Button>(Resource.Id.btnScore);
                    llScore = itemView.FindViewById<LinearLayout>(Resource.Id.llScore);

                    // Only the details button gets the custom font.
                    btnDetails = itemView.FindViewById<Button>(Resource.Id.btnDetails);
                    Typeface font = FontSystem.Get_iran_sans(itemView.Context);
                    btnDetails.Typeface = font;
                    // One handler serves both the details button and the whole row. The position
                    // is read from the Tag that OnBindViewHolder sets on btnDetails.
                    // Any exception from the subscriber is logged and not rethrown.
                    EventHandler click = (s, e) =>
                    {
                        try
                        {
                            int position = (int)btnDetails.Tag;
                            adapter.ItemClicked(adapter.Items[position]);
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
                    btnDetails.Click += click;
                    itemView.Click += click;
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


        public override int ItemCount => Items.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            var itemView = inflater.Inflate(Resource.Layout.item_quiz_result_detail, parent, false);
            var Viewholder = new QuizResultDetailViewHolder(this, itemView);
            return Viewholder;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {

                QuizResultDetailViewHolder vholder = holder as QuizResultDetailViewHolder;

                var item = Items[position];
                // The row click reads this same Tag, so it must be set on btnDetails even though
                // the whole row is clickable.
                vholder.btnDetails.Tag = position;

                vholder.tvStart.Text = item.StartTime;
                vholder.tvEnd.Text = item.EndTime;
                vholder.btnDetails.Text = item.JoinBtnText;
                // The displayed row number is 1-based: position 0 shows "1" and position 4 shows
                // "5".
                vholder.tvRow.Text = (position + 1).ToString();
                // A null or empty score hides the score area and clears its text, so a recycled
                // holder does not keep the previous row's score.
                if (string.IsNullOrEmpty(item.Score))
                {
                    vholder.llScore.Visibility = ViewStates.Gone;
                    vholder.btnScore.Text = "";
                }
                else
                {
                    vholder.llScore.Visibility = ViewStates.Visible;
                    vholder.btnScore.Text = item.Score;
                }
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
}
