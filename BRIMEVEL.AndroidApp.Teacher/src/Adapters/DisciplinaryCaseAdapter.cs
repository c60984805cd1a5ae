/*
 * Shows a list of student disciplinary cases in a RecyclerView, one inflated row per model, and
 * reports delete requests through the OnDeleteClicked event. OnCreateViewHolder builds a
 * TitleModelViewHolder that looks up the row's views once and wires click handlers back to this
 * adapter. OnBindViewHolder fills those views for a position and stores that position in the row's
 * Tag. The click handler reads that Tag to find the model in the adapter's list, so the list given
 * to the constructor is shared with the caller and indexed at tap time.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class DisciplinaryCaseAdapter : RecyclerView.Adapter
    {
        Context context;
        /// <summary>
        /// Held by reference, so rows the caller adds or removes show up in ItemCount and in the
        /// click handler's lookups.
        /// </summary>
        List<StudentDisciplinaryCaseModel> list;
        Android.Views.LayoutInflater inflater;

        public delegate void OnDeleteClickedHandler(StudentDisciplinaryCaseModel model);
        /// <summary>
        /// Raised with the row's model, and only when that model's CanDelete is true.
        /// </summary>
        public event OnDeleteClickedHandler OnDeleteClicked;

        public DisciplinaryCaseAdapter(Context context, List<StudentDisciplinaryCaseModel> list)
        {
            this.context = context;
            this.list = list;
            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.row_disciplinary_case, parent, false);
            var holder = new TitleModelViewHolder(this,view);

            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var h = holder as TitleModelViewHolder;
            var item = list[position];

            // The click handler built in the holder reads this Tag to find the model, so it is set
            // on every bind because holders are reused for other positions.
            h.ItemView.Tag = position;

            h.tvCategory.Text = item.Category?.Title;
            h.tvDate.Text = item.Date;
            h.tvDesc.Text = item.Desc;
            h.tvClassTitle.Text = item.ClassTitle;
            // Both branches set the delete icon and the background, so a recycled row that last
            // showed a deletable case does not keep its icon or highlight.
            if (item.CanDelete)
            {
                h.ivDelete.Visibility = ViewStates.Visible;
                h.ItemView.SetBackgroundResource(Resource.Drawable.statusbar_iran);
            }
            else
            {
                h.ivDelete.Visibility = ViewStates.Gone;
                h.ItemView.Background = (Drawable)null;
            }
            h.tvType.Text = item.Type.Title;
            // Each known type ID colours the type label and both divider lines together and then
            // returns, so only one branch applies; for example, a Good case gets the Good drawable
            // on tvType and the Good colour on both lines.
            if (item.Type.ID == AppConstant.DisciplinaryCase.Nothing)
            {
                h.tvType.SetBackgroundResource(Resource.Drawable.discriplinaryNothingTextColor);
                h.lineHorizontal.SetBackgroundResource(Resource.Color.discriplinaryNothingBgColor);
                h.lineVertical.SetBackgroundResource(Resource.Color.discriplinaryNothingBgColor);
                return;
            }
            if (item.Type.ID == AppConstant.DisciplinaryCase.Good)
            {
                h.tvType.SetBackgroundResource(Resource.Drawable.discriplinaryGoodTextColor);
                h.lineHorizontal.SetBackgroundResource(Resource.Color.discriplinaryGoodBgColor);
                h.lineVertical.SetBackgroundResource(Resource.Color.discriplinaryGoodBgColor);
                return;
            }
            if (item.Type.ID == AppConstant.DisciplinaryCase.Bad)
            {
                h.tvType.SetBackgroundResource(Resource.Drawable.discriplinaryBadTextColor);
                h.lineHorizontal.SetBackgroundResource(Resource.Color.discriplinaryBadBgColor);
                h.lineVertical.SetBackgroundResource(Resource.Color.discriplinaryBadBgColor);
                return;
            }
        }

        public override int ItemCount => list.Count;

        public class TitleModelViewHolder : RecyclerView.ViewHolder
        {
            internal View lineHorizontal;
            internal View lineVertical;
            internal Widgets.WelnenexTextView tvType;
            internal ImageView ivDelete;
            internal Widgets.WelnenexTextView tvCategory;
            internal Widgets.WelnenexTextView tvDate;
            internal Widgets.WelnenexTextView tvDesc;
            internal Widgets.WelnenexTextView tvClassTitle;

            /// <summary>
            /// The adapter is passed in so the handler can reach its list and event; views are
            /// looked up once here and reused across binds.
            /// </summary>
            public TitleModelViewHolder(DisciplinaryCaseAdapter adapter, View itemView) : base(itemView)
            {
                ivDelete = itemView.FindViewById<ImageView>(Resource.Id.ivDelete);
                tvCategory = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvCategory);
                tvDate = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvDate);
                tvDesc = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvDesc);
                tvClassTitle = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvClassTitle);
                lineHorizontal = itemView.FindViewById<View>(Resource.Id.lineHorizontal);
                lineVertical = itemView.FindViewById<View>(Resource.Id.lineVertical);
                tvType = itemView.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tvType);

                // One handler serves both the whole row and the delete icon. It reads the row's
                // Tag even when the icon was tapped, because only the row view is given the
                // position.
                EventHandler ClickEvents = (s, e) =>
                 {
                     var position = ((int)itemView.Tag);
                     var model = adapter.list[position];

                     if (model.CanDelete)
                         adapter.OnDeleteClicked?.Invoke(model);
                 };

                itemView.Click += ClickEvents;
                ivDelete.Click += ClickEvents;
            }
        }
    }
}
