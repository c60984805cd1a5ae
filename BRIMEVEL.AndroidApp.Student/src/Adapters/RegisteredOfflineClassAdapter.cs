/*
 * Fills offline-course rows with course name, class title and teacher, plus a two-slice pie chart
 * of passed and remaining sessions. OnBindViewHolder rebuilds the shared ydata field for the row
 * being bound and then calls addDataSet. addDataSet pairs ydata with the fixed xdata labels, so it
 * must run after ydata is filled in the same bind. Clicking a row raises ItemClick with the item
 * found through the position in the view's Tag. Binding the last item raises OnScrollEnded.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class RegisteredOfflineClassAdapter : RecyclerView.Adapter
    {
        #region / //----------------------  ATTRIBUTES  ----------------------

        public List<CourseOfflineModel> items;
        /// <summary>
        /// Holds the two slice values for the row currently being bound: passed sessions first,
        /// remaining second. It is replaced on every bind.
        /// </summary>
        private List<int> ydata;
        /// <summary>
        /// Holds the two slice labels, index-aligned with ydata: past time first, remaining time
        /// second.
        /// </summary>
        private string[] xdata;

        private Context myContext;
        private Color colorBlue;
        private Color colorRed;
        #endregion

        #region / //----------------------  EVENTS  ----------------------

        public delegate void OnScrollEndedHandler();
        public event OnScrollEndedHandler OnScrollEnded;
        public event Action<CourseOfflineModel> ItemClick;


        #endregion

        #region / //----------------------  PROPERTIES  ----------------------
        public override int ItemCount => items.Count;
        #endregion

        #region / //----------------------  CONSTRUCTORS  ----------------------

        public RegisteredOfflineClassAdapter(Context context, List<CourseOfflineModel> data)
        {
            items = data;
            myContext = context;
            colorBlue = new Color(ContextCompat.GetColor(context, Resource.Color.blue));
            colorRed = new Color(ContextCompat.GetColor(context, Resource.Color.colorAccent));
            // The label order must match the order in which OnBindViewHolder adds values to ydata.
            xdata = new string[] { context.Resources.GetString(Resource.String.pasttime), context.Resources.GetString(Resource.String.remainingTime) };
        }

        #endregion

        #region / //----------------------  METHODS  ----------------------

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A fresh list on every bind keeps values from an earlier row out of this row's chart.
            ydata = new List<int>();
            var vh = holder as RegisteredOfflineClassViewHolder;
            var item = items[position];
            holder.ItemView.Tag = position;
            vh.tvTitle.Text = item.CourseName;
            vh.tvCaption.Text = item.ClassTitle;
            // The teacher text is a resource prefix followed directly by the name, with no
            // separator added here.
            vh.tvTeacher.Text = myContext.Resources.GetString(Resource.String.teacherName) + item.TeacherName;
              
            var count = item.CountSessions;
            var passed = item.PassedCountSession;
            // Remaining sessions never go below zero. With 10 sessions and 4 passed, ydata is [4,
            // 6]. With 8 sessions and 9 passed, it is [9, 0].
            if (count > passed)
            {
                var remainCeil = count - passed;
                ydata.Add(passed);
                ydata.Add(remainCeil);
            }
            else
            {
                ydata.Add(passed);
                ydata.Add(0);
            }

            vh.mChart.RotationEnabled = true;
            // A zero hole radius and a fully transparent circle draw a solid pie instead of a
            // ring.
            vh.mChart.HoleRadius = 0f;
            vh.mChart.SetTransparentCircleAlpha(0);
            vh.mChart.SetCenterTextSize(20);
            vh.mChart.SetDrawEntryLabels(false);
            vh.mChart.SetUsePercentValues(false);
            // Runs on every bind, so a recycled row replays the 2000 ms animation as it scrolls
            // back into view.
            vh.mChart.AnimateXY(2000, 2000);
            // An empty description hides the chart's description text.
            vh.mChart.Description.Text = "";
            vh.mChart.SetTouchEnabled(true);

            addDataSet(vh.mChart);

            // Fires on each bind of the last item, not only the first time, so subscribers may
            // receive it repeatedly.
            if (items.IndexOf(item) == items.Count - 1)
            {
                OnScrollEnded?.Invoke();
            }
            
        }

        private void addDataSet(PieChart mChart)
        {
            System.Collections.Generic.List<PieEntry> yEntrys = new System.Collections.Generic.List<PieEntry>();
            System.Collections.Generic.List<string> xEntrys = new System.Collections.Generic.List<string>();
            

            // The loop runs over ydata's count and indexes xdata with the same i. xdata must
            // therefore have at least as many entries as ydata, which is two here.
            for (int i = 0; i < ydata.Count; i++)
            {
                yEntrys.Add(new PieEntry(Convert.ToInt32(ydata[i]), xdata[i]));
            }

            for (int i = 0; i < xdata.Length; i++)
            {
                xEntrys.Add(xdata[i]);
            }

            var pieDataSet = new PieDataSet(yEntrys, "");
            // The formatter makes slice values show as whole session counts.
            pieDataSet.ValueFormatter = new IntValueFormatter();
            pieDataSet.SliceSpace = 1f;
            pieDataSet.ValueTextSize = 10f;

            // Colors are given in slice order: blue for passed, the accent color for remaining.
            int[] mColors = { (int)colorBlue, (int)colorRed };
                
            pieDataSet.SetColors(mColors);
            var data = new PieData(pieDataSet);
            data.SetValueTextColor(Color.White);            
            mChart.Data = data;
            // Invalidate makes the chart redraw with the newly assigned data.
            mChart.Invalidate();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.registeroffline_list_row, parent, false);
            var view = new RegisteredOfflineClassViewHolder(this,v);
            return view;
        }
        #endregion

        #region / //----------------------  CLASS  ----------------------
        /// <summary>
        /// The int cast truncates toward zero, so 3.0 shows as "3" and 2.9 as "2".
        /// </summary>
        private class IntValueFormatter : ValueFormatter
        {
            public override string GetFormattedValue(float value)
            {
                
                return Java.Lang.String.ValueOf((int)value);
            }
        }
        #endregion

        #region / //----------------------  VIEW HOLDER  ----------------------

        public class RegisteredOfflineClassViewHolder : RecyclerView.ViewHolder
        {            

            public TextView tvTitle { get; set; }
            public TextView tvTeacher { get; set; }
            public TextView tvCaption { get; set; }
            public PieChart mChart { get; set; }

            public RegisteredOfflineClassViewHolder(RegisteredOfflineClassAdapter adapter,View itemview) : base(itemview)
            {

                mChart = itemview.FindViewById<PieChart>(Resource.Id.PieChart);
                tvTitle = itemview.FindViewById<TextView>(Resource.Id.tvTitle);
                tvTeacher = itemview.FindViewById<TextView>(Resource.Id.tvTeacher);
                tvCaption = itemview.FindViewById<TextView>(Resource.Id.tvCaption);

                // The handler is attached once per holder and reads the position from Tag at click
                // time, so it follows the row through rebinding.
                itemview.Click += (sender, e) =>
                {
                    var item = adapter.items[(int) ItemView.Tag];
                    adapter.ItemClick?.Invoke(item);
                };

            }
        }
        #endregion

    }

}
