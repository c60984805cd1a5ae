/*
 * Lists surveys with title, class, description and session title, showing either the ViForce or
 * the ViOptional badge according to IsForce. A tap on a row's enter button reports that survey's
 * model through OnItemClicked. Binding writes each row's position into the button's tag. The
 * button handler, wired once per holder, reads that tag to index the adapter's list, so a recycled
 * holder opens the survey it currently shows.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using Android.Graphics;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class SurveyListAdapter : RecyclerView.Adapter
    {
        public List<SurveyListItemModel> list;
        Context mContext;
        LayoutInflater mInflater;
        int mLayoutId;

        public event Action<SurveyListItemModel> OnItemClicked;

        public SurveyListAdapter(Context context, List<SurveyListItemModel> dataList, int layoutId)
        {
            list = dataList;
            mContext = context;
            mInflater = LayoutInflater.From(mContext);
            mLayoutId = layoutId;
        }

        public class SurveyListViewHolder : RecyclerView.ViewHolder
        {
            public TextView TvTitle;
            public TextView TvClassTitle;
            public TextView TvDesc;
            public TextView TvSessionTitle;
            public TextView ViForce;
            public TextView ViOptional;
            public Button BtnEnter;

            public SurveyListViewHolder(SurveyListAdapter adapter, View itemView) : base(itemView)
            {
                TvTitle = itemView.FindViewById<TextView>(Resource.Id.surveyItem_tvTitle);
                TvClassTitle = itemView.FindViewById<TextView>(Resource.Id.surveyItem_tvClassTitle);
                TvDesc = itemView.FindViewById<TextView>(Resource.Id.surveyItem_tvDesc);
                TvSessionTitle = itemView.FindViewById<TextView>(Resource.Id.surveyItem_tvSessionTitle);
                ViForce = itemView.FindViewById<TextView>(Resource.Id.surveyItem_viForce);
                ViOptional = itemView.FindViewById<TextView>(Resource.Id.surveyItem_viOptional);
                BtnEnter = itemView.FindViewById<Button>(Resource.Id.surveyItem_btnEnter);
                // OnItemClicked is invoked without a null check, so a subscriber has to be in
                // place before any enter button is tapped.
                BtnEnter.Click += (s, e) =>
                {
                    var btn = s as Button;
                    var surveyModel = adapter.list[(int)btn.Tag];
                    adapter.OnItemClicked.Invoke(surveyModel);
                };
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = mInflater.Inflate(mLayoutId, parent, false);
            var vh = new SurveyListViewHolder(this, itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var surveyHolder = holder as SurveyListViewHolder;
            var survey = list[position];

            // The tag goes on the button, not the row, because the button carries the only click
            // handler in this adapter.
            surveyHolder.BtnEnter.Tag = position;
            surveyHolder.TvTitle.Text = survey.Title;
            surveyHolder.TvClassTitle.Text = survey.ClassTitle;
            surveyHolder.TvDesc.Text = survey.Desc;
            surveyHolder.TvSessionTitle.Text = survey.SessionTitle;
            // Both visibilities are set on every bind, so exactly one badge shows and a recycled
            // holder cannot keep the other one from its previous row.
            if (survey.IsForce)
            {
                surveyHolder.ViForce.Visibility = ViewStates.Visible;
                surveyHolder.ViOptional.Visibility = ViewStates.Gone;
            }
            else
            {
                surveyHolder.ViForce.Visibility = ViewStates.Gone;
                surveyHolder.ViOptional.Visibility = ViewStates.Visible;
            }
        }

        public override int ItemCount
        {
            get
            {
                return list.Count;
            }
        }
    }
}
