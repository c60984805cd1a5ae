/*
 * Shows each skill's score as a title, a percentage text and a progress bar, one row per
 * ChartScoreDetailsModel. The typefaces are set once per holder in its constructor, while the
 * texts and progress are set on every bind. Rows do not handle clicks.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.Annotations;
using AndroidX.AppCompat.Content.Res;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using AlertDialog = Android.App.AlertDialog;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class SkillsChartAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Kept by reference from the constructor argument. ItemCount and binding always read its
        /// current contents.
        /// </summary>
        protected List<ChartScoreDetailsModel> listSkills;
        LayoutInflater inflater;
        ColorStateList color, selectedColor;

        public SkillsChartAdapter(Context context, List<ChartScoreDetailsModel> skills)
        {
            listSkills = skills;
            inflater = LayoutInflater.From(context);
            selectedColor = ContextCompat.GetColorStateList(context, Resource.Color.ColorRing);
            color = ContextCompat.GetColorStateList(context, Resource.Color.ColorPrimaryGray);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.recycler_item_skill_score, parent, false);
            SkillsChartViewHolder vh = new SkillsChartViewHolder(this, view);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SkillsChartViewHolder vh = holder as SkillsChartViewHolder;
            ChartScoreDetailsModel model = listSkills[position];

            vh.tvSkillTitle.Text = model.SkillTitle;
            // For example, a ScorePercent of 75 shows "75 % " and sets the bar's progress to 75.
            // How full the bar looks depends on the bar's Max.
            vh.tvSkillScore.Text = model.ScorePercent.ToString() + " % ";
            // The position is stored on the title view, not on the row view.
            vh.tvSkillTitle.Tag = position;
            vh.progressBar.Progress = model.ScorePercent;
        }

        public override int ItemCount { get { return listSkills.Count; } }

        #region view holder
        public class SkillsChartViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvSkillTitle;
            internal TextView tvSkillScore;
            internal ProgressBar progressBar;

            public SkillsChartViewHolder(SkillsChartAdapter skillsAdapter, View itemView) : base(itemView)
            {
                tvSkillTitle = itemView.FindViewById<TextView>(Resource.Id.tvSkillTitle);
                // Both text views get the same typeface when the holder is created. Rebinding
                // leaves the typeface as it is.
                tvSkillTitle.Typeface = FontSystem.Get_iran_sans(itemView.Context);
                tvSkillScore = itemView.FindViewById<TextView>(Resource.Id.tvSkillScore);
                tvSkillScore.Typeface = FontSystem.Get_iran_sans(itemView.Context);
                progressBar = itemView.FindViewById<ProgressBar>(Resource.Id.progressBar);
            }
        }
        #endregion
    }
}
