/*
 * Shows skill summaries as narrow items, each with a title shrunk to fit the item width and a bar
 * out of 100. The item width comes from the class_score_item_width dimension in pixels. Both the
 * holder constructor and every bind reduce the title's paint size in 3 px steps until BreakText
 * reports that the whole text fits in that width less 10 px, then apply the resulting size.
 * Binding restarts from the size the layout gave, so shrinking never builds up on recycled rows.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Models.ClassScore;
using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Models;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class SkillsScoresAdapter : RecyclerView.Adapter
    {
        private Context context;

        List<SummeryScore> summeryList;

        LayoutInflater inflater;

        /// <summary>
        /// Pixels, as Resources.GetDimension returns them; holders read it through the adapter.
        /// </summary>
        public float itemWidth;

        public SkillsScoresAdapter(Context context, List<SummeryScore> summeryList)
        {
            this.context = context;
            this.summeryList = summeryList;
            inflater = LayoutInflater.From(context);
            itemWidth = context.Resources.GetDimension(Resource.Dimension.class_score_item_width);
        }
        public class SkillsScoresHolder : RecyclerView.ViewHolder
        {
            public TextView ScoreTitleTextView;
            public ProgressBar ScoreValueProgressBar;
            public float BaseTextSize;

            public SkillsScoresHolder(SkillsScoresAdapter skillsScoresAdapter, View itemView) : base(itemView)
            {
                var lp = itemView.LayoutParameters;
                itemView.LayoutParameters = lp;

                ScoreTitleTextView = itemView.FindViewById<TextView>(Resource.Id.class_score_adapter_title);
                ScoreValueProgressBar = itemView.FindViewById<ProgressBar>(Resource.Id.class_score_adapter_progressBar);
                // Saved before any shrinking; OnBindViewHolder restarts from this value.
                BaseTextSize = ScoreTitleTextView.TextSize;
                var textpaint = ScoreTitleTextView.Paint;
                var widths = new float[0];
                var text = ScoreTitleTextView.Text;
                int breakedText;
                // The size drops by 3 after each measurement, so the applied size ends 3 px below
                // the first one that fit. Starting at 42 px with text that first fits at 39, the
                // loop exits at 36. Empty text fits at once and still loses 3 px.
                do
                {
                    breakedText = textpaint.BreakText(text, true, skillsScoresAdapter.itemWidth - 10, widths);
                    textpaint.TextSize -= 3;
                } while (breakedText != text.Length);
                ScoreTitleTextView.SetTextSize(Android.Util.ComplexUnitType.Px, textpaint.TextSize);
                ScoreValueProgressBar.Max = 100;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(Resource.Layout.class_score_item, parent, false);

            return new SkillsScoresHolder(this, itemView);
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            var skill = holder as SkillsScoresHolder;
            var summery = summeryList[position];
            skill.ScoreTitleTextView.Text = summery.SkillTitle;
            // Fit the bound title, starting again from the layout's text size.
            var textpaint = skill.ScoreTitleTextView.Paint;
            textpaint.TextSize = skill.BaseTextSize;
            var text = skill.ScoreTitleTextView.Text;
            int breakedText;
            do
            {
                breakedText = textpaint.BreakText(text, true, itemWidth - 10, new float[0]);
                textpaint.TextSize -= 3;
            } while (breakedText != text.Length);
            skill.ScoreTitleTextView.SetTextSize(Android.Util.ComplexUnitType.Px, textpaint.TextSize);
            // SkillScore is multiplied by 10 for the bar whose Max is 100, so 7.5 gives 75 and 10
            // fills it; the cast drops any remaining fraction.
            skill.ScoreValueProgressBar.Progress = (int)(summery.SkillScore * 10);
        }
        public override int ItemCount
        {
            get
            {
                return summeryList.Count;
            }
        }

    }
}
