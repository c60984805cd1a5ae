/*
 * Feeds a RecyclerView with roll-call rows, one per session in the given list. The constructor
 * writes a combined title and subtitle onto every model up front and resolves the four stripe
 * colors once. OnBindViewHolder then only copies those strings and picks colors and badge content
 * by presence. A present row shows its Latency text on the round_corner_lines background with
 * orange stripes. An absent row shows the absent string on round_corner with red stripes. The
 * adapter keeps the caller's list, so ItemCount and binding follow later changes to it, but models
 * added afterwards get no precomputed titles.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Widgets;
using AndroidX.Core.Content;
using BRIMEVEL.AndroidApp.Student.Models.Rollcall;
using Android.Graphics;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class RollcallAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Shared with the caller, not copied; positions index straight into it.
        /// </summary>
        public List<Rollcall> listRollcall;
        Context mContext;
        LayoutInflater mInflater;
        int mLayoutId;
        Color latencyColor;
        Color latencyColorBottom;
        Color absentColor;
        Color absentColorBottom;

        public RollcallAdapter(Context context, List<Rollcall> dataList, int layoutId)
        {
            listRollcall = dataList;
            mContext = context;
            mInflater = LayoutInflater.From(mContext);
            mLayoutId = layoutId;
            // Each title joins Day, StartTime, the "to" string and EndTime, with an Arabic comma
            // after Day. Each subtitle puts the "teacher" string before TeacherName, then an
            // Arabic comma and PlaceTitle.
            foreach (var item in dataList)
            {
                item.CompleteTitle = item.Day + "، " + item.StartTime + context.GetString(Resource.String.to) + item.EndTime;
                item.CompleteSubTitle = context.GetString(Resource.String.teacher) + item.TeacherName + "، " + item.PlaceTitle;

            }
            // Resolved once here so every bind reuses the same Color values instead of looking up
            // resources per row.
            latencyColor = new Color(ContextCompat.GetColor(context, Resource.Color.orange));
            latencyColorBottom = new Color(ContextCompat.GetColor(context, Resource.Color.light_orange));
            absentColor = new Color(ContextCompat.GetColor(context, Resource.Color.red));
            absentColorBottom = new Color(ContextCompat.GetColor(context, Resource.Color.light_red));
        }

        public class RollCallViewHolder : RecyclerView.ViewHolder
        {
            public View RightLine;
            public View BottomLine;
            internal WelnenexTextView ClassDateTimeTextView;
            public TextView TeacherAndPlaceTextView;
            public TextView LatencyAbsentTextView;

            /// <summary>
            /// Looks up the five row views once per inflated row; binding only writes to these
            /// fields.
            /// </summary>
            public RollCallViewHolder(View itemView) : base(itemView)
            {
                itemView.Click += (s, e) =>
                 {
                     var btn = s as View;
                 };
                RightLine = itemView.FindViewById<View>(Resource.Id.adapter_rollcall_rightLine);
                BottomLine = itemView.FindViewById<View>(Resource.Id.adapter_rollcall_bottomLine);
                ClassDateTimeTextView = itemView.FindViewById<WelnenexTextView>(Resource.Id.class_datetime);
                TeacherAndPlaceTextView = itemView.FindViewById<TextView>(Resource.Id.class_teacher_and_place);
                LatencyAbsentTextView = itemView.FindViewById<TextView>(Resource.Id.class_latency_absent);

            }
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = mInflater.Inflate(mLayoutId, parent, false);
            var vh = new RollCallViewHolder(itemView);
            return vh;
        }

        /// <summary>
        /// Both branches set both stripes, the badge background and the badge text, so a recycled
        /// holder carries nothing over from its previous row.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var rollCallHolder = holder as RollCallViewHolder;

            var rollCallItem = listRollcall[position];

            rollCallHolder.ClassDateTimeTextView.Text = rollCallItem.CompleteTitle;
            rollCallHolder.TeacherAndPlaceTextView.Text = rollCallItem.CompleteSubTitle;
            rollCallHolder.LatencyAbsentTextView.Visibility = ViewStates.Visible;
            // The row tag holds SessionNumber rather than the list position.
            rollCallHolder.ItemView.Tag = rollCallItem.SessionNumber;

            // Present rows show Latency as the badge text; absent rows ignore it and use the
            // absent string.
            if (rollCallItem.Presence)
            {
                rollCallHolder.LatencyAbsentTextView.SetBackgroundResource(Resource.Drawable.round_corner_lines);
                rollCallHolder.RightLine.SetBackgroundColor(latencyColor);
                rollCallHolder.BottomLine.SetBackgroundColor(latencyColorBottom);
                rollCallHolder.LatencyAbsentTextView.Text = rollCallItem.Latency;

            }
            else
            {
                rollCallHolder.LatencyAbsentTextView.SetBackgroundResource(Resource.Drawable.round_corner);
                rollCallHolder.LatencyAbsentTextView.SetText(Resource.String.absent);
                rollCallHolder.RightLine.SetBackgroundColor(absentColor);
                rollCallHolder.BottomLine.SetBackgroundColor(absentColorBottom);
            }


        }


        public override int ItemCount
        {
            get
            {
                return listRollcall.Count;
            }
        }
    }
}
