/*
 * A RecyclerView adapter for the folders and files of one folder. It keeps a reference to the
 * caller's list and reads its count and items on each call. OnBindViewHolder writes each row's
 * position into the row view's Tag. The click handlers are attached once, when a holder is
 * created, and read that Tag to find the item. This way a recycled holder always reports the item
 * it currently shows.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    /// <summary>
    /// The folders and files of one folder of the online-training files
    /// (OnlineTrainingFilesActivity): tapping a row raises OnClick, its delete icon OnDeleteClick.
    /// </summary>
    class OnlineTrainingFilesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Both events are raised with the ?. operator, so a tap with no subscriber does nothing.
        /// </summary>
        public event Action<OnlineTrainingFileModel> OnClick;
        public event Action<OnlineTrainingFileModel> OnDeleteClick;

        readonly List<OnlineTrainingFileModel> items;
        readonly LayoutInflater inflater;

        public OnlineTrainingFilesAdapter(Context context, List<OnlineTrainingFileModel> items)
        {
            this.items = items;
            inflater = LayoutInflater.From(context);
        }

        public override int ItemCount => items.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new FileViewHolder(this, inflater.Inflate(Resource.Layout.row_online_training_file, parent, false));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = holder as FileViewHolder;
            var item = items[position];
            // The Tag is rewritten on every bind because holders are reused across positions.
            // Without it, a tap would report the row's earlier item.
            vh.ItemView.Tag = position;
            vh.tvName.Text = item.Name;
            // IsFolder chooses the icon: true shows the folder drawable, false the file drawable.
            vh.ivIcon.SetImageResource(item.IsFolder ? Resource.Drawable.ic_simple_folder : Resource.Drawable.ic_file);
        }

        class FileViewHolder : RecyclerView.ViewHolder
        {
            internal ImageView ivIcon, ivDelete;
            internal WelnenexTextView tvName;

            public FileViewHolder(OnlineTrainingFilesAdapter adapter, View itemView) : base(itemView)
            {
                ivIcon = itemView.FindViewById<ImageView>(Resource.Id.ivIcon);
                tvName = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvName);
                ivDelete = itemView.FindViewById<ImageView>(Resource.Id.ivDelete);

                // The handlers are attached here rather than in OnBindViewHolder, so rebinding
                // never adds duplicate subscriptions.
                itemView.Click += (s, e) => adapter.OnClick?.Invoke(adapter.items[ItemView.Tag.ToInt()]);
                ivDelete.Click += (s, e) => adapter.OnDeleteClick?.Invoke(adapter.items[ItemView.Tag.ToInt()]);
            }
        }
    }
}
