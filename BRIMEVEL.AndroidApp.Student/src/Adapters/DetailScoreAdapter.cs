/*
 * Shows a row of skill buttons for a score chart, one per skill key plus a general entry, with one
 * button selected at a time. The hosting context must implement IDetailScoreAdapter. A button
 * click reports the model and position to it, moves the selection to that button and redraws every
 * row. Each button's Tag carries its position for the click handler.
 */
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using System.Collections.Generic;
using Android.Views;
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Models.ClassScore;
using BRIMEVEL.AndroidApp.Student.Helpers;
using AndroidX.Core.Content;
using Android.Content.Res;
using Object = Java.Lang.Object;
using R = AndroidX.RecyclerView;
using Exception = System.Exception;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{

    class DetailScoreAdapter : R.Widget.RecyclerView.Adapter
    {
        Context context;
        LayoutInflater inflater;
        public IDetailScoreAdapter iDetailScoreAdapter;
        ColorStateList color;
        public List<ChartButtonModel> listSkills = new List<ChartButtonModel>();

        /// <summary>
        /// Only the dictionary's keys are used, as skill titles; its score lists are not kept here.
        /// </summary>
        public DetailScoreAdapter(Context context, Dictionary<string, List<DetailScore>> skills)
        {
            this.context = context;
            ChartButtonModel a;
            foreach (string key in skills.Keys)
            {
                a = new ChartButtonModel(key, false);
                listSkills.Add(a);
            }
            a = new ChartButtonModel(context.GetString(Resource.String.generalUp), true);
            listSkills.Add(a);
            // Reversing puts the general entry, created selected, first. For example, keys A and B
            // become General, B, A.
            listSkills.Reverse();



            inflater = LayoutInflater.From(context);

            // The context must implement IDetailScoreAdapter; otherwise the constructor throws a
            // RuntimeException.
            if (context is IDetailScoreAdapter)
            {
                iDetailScoreAdapter = (IDetailScoreAdapter)context;
            }
            else
            {
                throw new Java.Lang.RuntimeException("context is not instance of IDetailScoreAdapter");
            }
            color = ContextCompat.GetColorStateList(context, Resource.Color.edittextblue);
        }

        public override R.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = inflater.Inflate(Resource.Layout.inflate_item_detail_chart, parent, false);
            var vh = new SkillsViewHolder(this, itemView);
            return vh;
        }

        public override void OnBindViewHolder(R.Widget.RecyclerView.ViewHolder holder, int position)
        {
            SkillsViewHolder vh = holder as SkillsViewHolder;
            ChartButtonModel model = listSkills[position];
            vh.SkillButton.Text = model.title;
            vh.SkillButton.Tag = position;

            if (model.isSelected)
            {
                vh.ItemView.SetBackgroundResource(Resource.Drawable.selected_chart_btn_backgroud);
                vh.SkillButton.SetTextColor(Android.Graphics.Color.White);

            }
            else
            {
                vh.ItemView.SetBackgroundResource(Resource.Drawable.chart_btn_backgroud);
                vh.SkillButton.SetTextColor(color);

            }
        }

        public override int ItemCount => listSkills.Count;

        public class SkillsViewHolder : R.Widget.RecyclerView.ViewHolder
        {
            public Button SkillButton;

            public SkillsViewHolder(DetailScoreAdapter detailScoreAdapter, View itemView) : base(itemView)
            {
                // The inflated layout's root must be a Button, because the item view itself is
                // cast and used as the button.
                SkillButton = (Button)itemView;
                SkillButton.Typeface = FontSystem.Get_iran_sans(detailScoreAdapter.context);
                itemView.Click += (s, e) =>
                {
                    View clickedView = s as View;

                    int position = (int)clickedView.Tag;

                    ChartButtonModel model = detailScoreAdapter.listSkills[position];
                    // The listener runs before the selection moves, so during OnClick the list
                    // still marks the previous choice.
                    detailScoreAdapter.iDetailScoreAdapter.OnClick(model, position);

                    foreach (var item in detailScoreAdapter.listSkills)
                    {
                        item.isSelected = false;
                    }

                    model.isSelected = true;
                    // A full refresh is used because both the previously selected row and the new
                    // one change their look.
                    detailScoreAdapter.NotifyDataSetChanged();

                };
            }
        }
    }
}
