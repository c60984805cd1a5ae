/*
 * Shows a list of educational history entries, each row giving a title and a subtitle. Binding
 * stores the row position in the item view's Tag. A tap reads that position back and hands the
 * matching model to the hosting Context through the IEducationalHistoryAdapter callback. The
 * Context is required to implement that interface when the adapter is built.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Models.EducationalHistory;
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Widgets;
using AndroidX.Lifecycle;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class EducationalHistoryAdapter : RecyclerView.Adapter
    {

        private Context context;
        private List<EducationalHistory> educationalHistories;
        private LayoutInflater inflater;
        private IEducationalHistoryAdapter iEducationalHistoryAdapter;

        /// <summary>
        /// Construction fails with a Java RuntimeException unless the Context implements
        /// IEducationalHistoryAdapter, so the click handler can call the callback without checking.
        /// </summary>
        public EducationalHistoryAdapter(Context context, List<EducationalHistory> educationalHistories)
        {
            this.context = context;
            this.educationalHistories = educationalHistories;
            inflater = LayoutInflater.From(context);
            if (context is IEducationalHistoryAdapter)
                iEducationalHistoryAdapter = (IEducationalHistoryAdapter)context;
            else
                throw new Java.Lang.RuntimeException("context is not instance of iEducationalHistoryAdapter");
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemview = inflater.Inflate(Resource.Layout.educational_history_row, parent, false);
            var holder = new EducationalHistoryViewHolder(this, itemview);
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as EducationalHistoryViewHolder;
            var model = educationalHistories[position];
            // The title joins the complete title and the class ID with a hyphen, for example
            // "Math" and 12 become "Math-12".
            viewHolder.titleTextView.Text = (model.CompleteTitle + "-"+ model.ClassID).ToString();
            viewHolder.subtitleTextView.Text = model.CompleteSubTitle;
            // Stores the current position so the click handler, attached once per holder, resolves
            // the row it is showing at the moment of the tap.
            viewHolder.ItemView.Tag = position;
        }

        public override int ItemCount => educationalHistories.Count;

        public class EducationalHistoryViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView titleTextView;
            internal WelnenexTextView subtitleTextView;

            /// <summary>
            /// Attaches the click handler once, when the holder is created; the handler reads the
            /// position from the clicked view's Tag at tap time.
            /// </summary>
            public EducationalHistoryViewHolder(EducationalHistoryAdapter educationalHistoryAdapter, View itemView) : base(itemView)
            {
                titleTextView = itemView.FindViewById<WelnenexTextView>(Resource.Id.titleTextView);
                subtitleTextView = itemView.FindViewById<WelnenexTextView>(Resource.Id.subtitleTextView);
                itemView.Click += (s, e) =>
                {
                    var v = s as View;
                    var pos = (int)v.Tag;
                    educationalHistoryAdapter.iEducationalHistoryAdapter.OnClickEducationalHistory(educationalHistoryAdapter.educationalHistories[pos]);
                };
            }
        }

        /// <summary>
        /// Implemented by the hosting Context to receive the history entry the user tapped.
        /// </summary>
        public interface IEducationalHistoryAdapter
        {
            void OnClickEducationalHistory(EducationalHistory model);
        }
    }
}
