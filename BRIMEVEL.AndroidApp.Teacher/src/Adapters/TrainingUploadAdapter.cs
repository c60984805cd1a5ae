/*
 * Lists training files with their name and a formatted size, and gives each row a delete action
 * and a copy action. Taps find the row through the holder's AdapterPosition. Delete raises
 * OnDeleteClicked with that file's model, and copy puts the file's Url on the system clipboard as
 * plain text and shows a toast.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class TrainingUploadAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Static, so all instances share it and each constructor overwrites it.
        /// </summary>
        public static int ScreenWidth;
        /// <summary>
        /// The caller's list is kept as it is; ItemCount, the bind and both click handlers index
        /// into it.
        /// </summary>
        public List<TrainingFileModel> Model;
        public LayoutInflater inflater;
        private readonly Context context;
        /// <summary>
        /// The adapter does not remove the item itself; the subscriber receives the file's model.
        /// </summary>
        public event Action<TrainingFileModel> OnDeleteClicked;
        public TrainingUploadAdapter(Context context, List<TrainingFileModel> model, int screenWidth)
        {
            this.context = context;
            Model = model;
            inflater = LayoutInflater.From(context);
            ScreenWidth = screenWidth;
        }

        public override int ItemCount => Model.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
           
            var vh = holder as TrainingUploadAdapterViewHolder;
            var model = Model[position];

            // FileSize must be a numeric string: long.Parse throws FormatException for non-numeric
            // text and ArgumentNullException for null.
            vh.FileSize.Text = Utils.GetFileSize(long.Parse(model.FileSize));
            vh.FileName.Text = model.FileName;
            // These tags are written on every bind, but the click handlers use the holder's
            // AdapterPosition instead.
            vh.ivDelete.Tag = position;
            vh.ivCopy.Tag = position;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemview = inflater.Inflate(Resource.Layout.Holder_TrainingUploadFile, parent, false);

            var vh = new TrainingUploadAdapterViewHolder(this, itemview);
            return vh;
        }

        public class TrainingUploadAdapterViewHolder : RecyclerView.ViewHolder
        {
            public TextView FileName, FileSize,file_size;
            public ImageView ivDelete, ivCopy;
            public bool close = true;
            public TrainingUploadAdapterViewHolder(TrainingUploadAdapter adapter, View itemview) : base(itemview)
            {
                FileName = itemview.FindViewById<TextView>(Resource.Id.tvFileName);
                FileSize = itemview.FindViewById<TextView>(Resource.Id.tvDuration);
                ivDelete = itemview.FindViewById<ImageView>(Resource.Id.ivDelete);
                ivDelete.Click += (s, e) => {
                    var p = this.AdapterPosition;

                    // AdapterPosition reflects pending adapter changes; it is NoPosition while the row
                    // is being removed, and the tap is then ignored.
                    if (p == RecyclerView.NoPosition) return;
                    adapter.OnDeleteClicked?.Invoke(adapter.Model[p]);
                };
                ivCopy = itemview.FindViewById<ImageView>(Resource.Id.ivCopy);
                ivCopy.Click += (o, e) =>
                {
                    var p = this.AdapterPosition;
                    if (p == RecyclerView.NoPosition) return;
                    var clipboard = (ClipboardManager)adapter.context.GetSystemService(Context.ClipboardService);
                    // Both the clip's label and its text are the file's Url.
                    var clip = ClipData.NewPlainText(adapter.Model[p].Url, adapter.Model[p].Url);
                    clipboard.PrimaryClip = clip;
                    Utils.ToastShow(adapter.context, Resource.String.Copy_Code);
                };
                // file_size points at the same tvDuration view as FileSize.
                file_size = itemview.FindViewById<TextView>(Resource.Id.tvDuration);

            }
        }
    }
}
