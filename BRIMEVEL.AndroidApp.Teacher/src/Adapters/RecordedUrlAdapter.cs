/*
 * Lists recorded session URLs as numbered rows and opens the matching URL when a row is tapped.
 * Each row shows a resource string followed by its 1-based number. The holder finds the URL again
 * through the position stored in the row's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class RecordedUrlAdapter : RecyclerView.Adapter
    {
        public delegate void OnClickEvent();
        public event OnClickEvent OnItemClick;
        private Context context;
        private LayoutInflater inflater;
        /// <summary>
        /// Public, and replaced by the constructor argument. The holder reads it at click time, so
        /// the list current at that moment is used.
        /// </summary>
        public List<string> Model = new List<string>();

        public RecordedUrlAdapter(Context context, List<string> model)
        {
            this.context = context;
            this.inflater = LayoutInflater.From(context);
            Model = model;
        }

        public override int ItemCount { get { return Model.Count(); } }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as RecordedUrlViewHolder;
            var model = Model[position];

            // Numbering starts at 1: position 0 shows the string followed by "1". The URL itself
            // is not shown.
            vh.text.Text = context.GetString(Resource.String.recordedUrl) + (position + 1).ToString();
            vh.ItemView.Tag = position;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.recycler_item_recordedurls, parent, false);
            var vh = new RecordedUrlViewHolder(this, view);
            return vh;
        }
    }

    class RecordedUrlViewHolder : RecyclerView.ViewHolder
    {
        internal TextView text;

        public RecordedUrlViewHolder(RecordedUrlAdapter adapter, View itemView) : base(itemView)
        {
            text = itemView.FindViewById<TextView>(Resource.Id.tvText);
            itemView.Click += (s, e) =>
            {
                // The Tag is converted with ToInt and used as the index into Model. The holder's
                // own context is passed to Utils.OpenUrl.
                Utils.OpenUrl(base.ItemView.Context, adapter.Model[itemView.Tag.ToInt()]);
            };
        }
    }
}
