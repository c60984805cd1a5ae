/*
 * Shows a workbook's skills as scored rows. The constructor copies the skill list and resolves the
 * right-to-left setting and three status colours once. Each bind picks the display from the
 * adapter's workbook: when IsQualitify is true it shows a progress bar of ScorePercent, otherwise
 * a numeric "from" score. The row is then styled by Status: 3 uses the pass drawables and colour,
 * 2 the condition set, and any other value the failed set. Sub-skills are indented.
 */
using Android.Content;
using Android.Graphics;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class WorkBookAdapter : RecyclerView.Adapter
    {
        private readonly List<Skill> listSessionScores;
        private readonly WorkBookModel workBook;
        private readonly LayoutInflater inflater;
        private bool isRtl;

        private Color colorPass;
        private Color colorCondition;
        private Color colorFailed;

        public WorkBookAdapter(Context context, WorkBookModel workBook)
        {
            // ToList makes a separate copy, so later changes to workBook.SkillList are not
            // reflected in ItemCount or binding.
            this.listSessionScores = workBook.SkillList.ToList();

            this.workBook = workBook;

            this.inflater = LayoutInflater.From(context);

            // Read once; a change to the preference takes effect only when a new adapter is
            // created.
            isRtl = PreferencesManager.IsRtl;

            // The colour resources are resolved once here, so binding does not look them up for
            // each row.
            colorPass = new Color(ContextCompat.GetColor(context, Resource.Color.pass));
            colorCondition = new Color(ContextCompat.GetColor(context, Resource.Color.condition));
            colorFailed = new Color(ContextCompat.GetColor(context, Resource.Color.failed));
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = this.inflater.Inflate(Resource.Layout.work_book_row_item, parent, false);

            var viewHolder = new WorkBookViewHolder(this, itemView);

            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is WorkBookViewHolder viewHolder)
            {
                var sessionScore = listSessionScores[position];

                viewHolder.tvTitle.Text = sessionScore.Title;
                if (isRtl)
                {
                    // Gravity is assigned only in right-to-left mode. Because isRtl is fixed for
                    // the adapter's lifetime, every row is treated the same way.
                    viewHolder.tvTitle.Gravity = GravityFlags.Right;
                }

                viewHolder.tvScore.Text = sessionScore.FinalScoreText.ToPersianNumberIfNeed();

                if (sessionScore.IsSubSkill)
                {
                    // SetPadding takes raw pixels, so the 33 px indent on each side is not scaled
                    // for screen density. The else branch resets the padding to 0, so a recycled
                    // holder does not keep an indent from a sub-skill row.
                    viewHolder.ItemView.SetPadding(33, 0, 33, 0);
                }
                else
                {
                    viewHolder.ItemView.SetPadding(0, 0, 0, 0);
                }

                if (workBook.IsQualitify)
                {
                    viewHolder.tvTotalScore.Visibility = ViewStates.Gone;
                    viewHolder.tvFromTitle.Visibility = ViewStates.Gone;
                    viewHolder.progressPercent.Visibility = ViewStates.Visible;
                    // A null ScorePercent shows as 0. The int cast drops any fractional part, so
                    // 87.9 would show as 87.
                    viewHolder.progressPercent.Progress = (int)sessionScore.ScorePercent.GetValueOrDefault();
                }
                else
                {
                    viewHolder.progressPercent.Visibility = ViewStates.Gone;
                    viewHolder.tvTotalScore.Visibility = ViewStates.Visible;
                    viewHolder.tvFromTitle.Visibility = ViewStates.Visible;

                    viewHolder.tvTotalScore.Text = sessionScore.FromScore.ToString().ToPersianNumberIfNeed();
                }

                // Any status other than 3 or 2, including unknown values, falls through to the
                // failed styling.
                if (sessionScore.Status == 3) // pass
                {
                    viewHolder.rightLine.SetBackgroundResource(Resource.Drawable.line_rect_green);
                    viewHolder.line.SetBackgroundResource(Resource.Drawable.line_shape_green);
                    viewHolder.ivIcon.SetImageResource(Resource.Drawable.Pass);
                    viewHolder.tvScore.SetTextColor(colorPass);
                    SetProgressColor(viewHolder.progressPercent, colorPass);
                }
                else if (sessionScore.Status == 2) // condition
                {
                    viewHolder.rightLine.SetBackgroundResource(Resource.Drawable.line_rect_yellow);
                    viewHolder.line.SetBackgroundResource(Resource.Drawable.line_shape_yellow);
                    viewHolder.ivIcon.SetImageResource(Resource.Drawable.increase);
                    viewHolder.tvScore.SetTextColor(colorCondition);
                    SetProgressColor(viewHolder.progressPercent, colorCondition);
                }
                else // faild
                {
                    viewHolder.rightLine.SetBackgroundResource(Resource.Drawable.line_rect_red);
                    viewHolder.line.SetBackgroundResource(Resource.Drawable.line_shape_red);
                    viewHolder.ivIcon.SetImageResource(Resource.Drawable.Failed);
                    viewHolder.tvScore.SetTextColor(colorFailed);
                    SetProgressColor(viewHolder.progressPercent, colorFailed);
                }
            }
        }

        /// <summary>
        /// Multiplies the progress drawable's colours by the given colour. Any exception is
        /// swallowed so that binding the row still completes.
        /// </summary>
        void SetProgressColor(ProgressBar progress, Color color)
        {
            try
            {
                progress.ProgressDrawable
                    .SetColorFilter(color, PorterDuff.Mode.Multiply);
            }
            catch (System.Exception e)
            {
            }
        }

        public override int ItemCount
        {
            get { return listSessionScores.Count; }
        }

        /// <summary>
        /// The workbook adapter passed to this constructor is not stored; the holder only keeps the
        /// child views it finds.
        /// </summary>
        public class WorkBookViewHolder : RecyclerView.ViewHolder
        {
            public View line;
            public View rightLine;
            public ImageView ivIcon;
            internal WelnenexTextView tvTitle;
            internal WelnenexTextView tvScore;
            internal WelnenexTextView tvTotalScore;
            internal WelnenexTextView tvFromTitle;
            internal ProgressBar progressPercent;

            public WorkBookViewHolder(WorkBookAdapter workBookAdapter, View itemView) : base(itemView)
            {
                this.tvTitle = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvSkillTitle);
                this.tvScore = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvScore);
                this.tvTotalScore = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvTotalScore);
                this.tvFromTitle = (WelnenexTextView)itemView.FindViewById(Resource.Id.tvFromTitle);
                this.line = itemView.FindViewById(Resource.Id.line);
                this.rightLine = itemView.FindViewById(Resource.Id.right_line);
                this.ivIcon = (ImageView)itemView.FindViewById(Resource.Id.ivIcon);
                this.progressPercent = (ProgressBar)itemView.FindViewById(Resource.Id.progressPercent);
            }
        }
    }
}
