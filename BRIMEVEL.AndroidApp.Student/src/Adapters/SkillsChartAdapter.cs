/*
 * Shows one row per skill with its title, a percentage label and a progress bar set to that
 * percentage. Every row uses the fragment_score_progressbar_item layout, and both labels use the
 * iran_sans typeface from FontSystem.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using AndroidX.RecyclerView.Widget;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class SkillsChartAdapter : RecyclerView.Adapter
    {
        protected List<ChartScoreDetailsModel> listSkills;
        LayoutInflater inflater;
        public SkillsChartAdapter(Context context, List<ChartScoreDetailsModel> skills)
        {
            listSkills = skills;
            this.inflater = Android.Views.LayoutInflater.From(context);
        }
        public class SkillsChartViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvSkillTitle, tvSkillScore;
            internal ProgressBar progressBar;
            public SkillsChartViewHolder(SkillsChartAdapter skillsAdapter, View itemView)
                : base(itemView)
            {
                tvSkillTitle = itemView.FindViewById<TextView>(Resource.Id.class_score_skillTitle);
                // The typeface is applied once when the holder is created, not again on each bind.
                tvSkillTitle.Typeface = FontSystem.Get_iran_sans(itemView.Context);
                tvSkillScore = itemView.FindViewById<TextView>(Resource.Id.class_score_skillProgress);
                tvSkillScore.Typeface = FontSystem.Get_iran_sans(itemView.Context);
                progressBar = itemView.FindViewById<ProgressBar>(Resource.Id.class_score_progressBar);

            }
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(Resource.Layout.fragment_score_progressbar_item, parent, false);
            var vh = new SkillsChartViewHolder(this, itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var skillHolder = holder as SkillsChartViewHolder;
            var skill = listSkills[position];
            skillHolder.tvSkillTitle.Text = skill.SkillTitle;
            // The label is ScorePercent as its own ToString renders it, followed by " % ".
            skillHolder.tvSkillScore.Text = skill.ScorePercent.ToString() + " % ";
            skillHolder.tvSkillTitle.Tag = position;
            // The cast drops any fraction, so 87.6 reads 87.6 in the label but sets the bar to 87.
            skillHolder.progressBar.Progress = (int)skill.ScorePercent;
        }


        public override int ItemCount
        {
            get
            {
                return listSkills.Count;
            }
        }
    }


}
