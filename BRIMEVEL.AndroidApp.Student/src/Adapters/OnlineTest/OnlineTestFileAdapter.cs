/*
 * Shows a list of online test attachments as RecyclerView rows. For each row it picks, by file
 * type, whether the video view is visible and which icon the play image shows. Binding stores the
 * row position in the item view's Tag. A click on the row reads the Tag back, fetches that file
 * from the adapter's list and raises OnItemClicked with it. Each holder hides the layout's photo
 * view once, when it is created, and the adapter never shows it again.
 */
using Android.Media;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ImageViews.Photo;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.OnlineTest;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Adapters.OnlineTest
{
    public class OnlineTestFileAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// This is the caller's list reference, not a copy; ItemCount, binding and clicks all index
        /// into it.
        /// </summary>
        List<OnlineTestFileModel> Files;
        Android.Content.Context _context;
        public event ImageClickHandler OnItemClicked;

        public OnlineTestFileAdapter(Android.Content.Context context, List<OnlineTestFileModel> files)
        {
            Files = files;
            _context = context;
        }

        public override int ItemCount => Files.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vholder = holder as OnlineTestFileViewHolder;
            var file = Files[position];

            // The click handler is attached once in the holder, so the position is kept here to
            // resolve the current file when the row is clicked.
            vholder.ItemView.Tag = position;


            // Image, audio, PDF and Word rows hide the video view and differ only in their icon,
            // while video rows show it. A type matched by none of these branches leaves visibility
            // and icon as the recycled holder last had them.
            if (file.FileType == FileManager.FileTypes.Image)
            {
                vholder.videoView.Visibility = ViewStates.Gone;
                vholder.iv_play.Visibility = ViewStates.Visible;
                vholder.iv_play.SetImageResource(Android.Resource.Drawable.IcMenuGallery);
            }
            else if (file.FileType == FileManager.FileTypes.Video)
            {
                vholder.videoView.Visibility = ViewStates.Visible;
                vholder.iv_play.Visibility = ViewStates.Visible;
                vholder.iv_play.SetImageResource(Android.Resource.Drawable.IcMediaPlay);
                // The video source is set again on every bind, so a recycled holder always points
                // at the current row's Url.
                vholder.videoView.SetVideoURI(Android.Net.Uri.Parse(file.Url));
            }
            else if (file.FileType == FileManager.FileTypes.Audio)
            {
                vholder.videoView.Visibility = ViewStates.Gone;
                vholder.iv_play.Visibility = ViewStates.Visible;
                vholder.iv_play.SetImageResource(Android.Resource.Drawable.IcMediaPlay);
            }
            else if (file.FileType == FileManager.FileTypes.Pdf)
            {
                vholder.videoView.Visibility = ViewStates.Gone;
                vholder.iv_play.Visibility = ViewStates.Visible;
                vholder.iv_play.SetImageResource(Resource.Drawable.pdfLight);
            }
            else if (file.FileType == FileManager.FileTypes.Word)
            {
                vholder.videoView.Visibility = ViewStates.Gone;
                vholder.iv_play.Visibility = ViewStates.Visible;
                vholder.iv_play.SetImageResource(Resource.Drawable.wordLight);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            var itemView = LayoutInflater.From(_context).Inflate(Resource.Layout.item_online_test_file, parent, false);
            var Viewholder = new OnlineTestFileViewHolder(this, itemView);
            return Viewholder;

        }
        /// <summary>
        /// Keeps a reference to the adapter so clicks can read its Files list and raise its event.
        /// </summary>
        public class OnlineTestFileViewHolder : RecyclerView.ViewHolder
        {
            public VideoView videoView;
            public ImageView iv_play;
            OnlineTestFileAdapter Adapter;
            public OnlineTestFileViewHolder(OnlineTestFileAdapter adapter, View itemView) : base(itemView)
            {
                Adapter = adapter;
                // The photo view is looked up only to hide it and is not kept in a field.
                itemView.FindViewById<PhotoView>(Resource.Id.photoView).Visibility = ViewStates.Gone;
                videoView = itemView.FindViewById<VideoView>(Resource.Id.videoView);
                iv_play = itemView.FindViewById<ImageView>(Resource.Id.cp_play);

                itemView.Click += ItemView_Click;
            }

            private void ItemView_Click(object sender, EventArgs e)
            {
                // Reads the position that OnBindViewHolder stored on the row.
                int itemPosition = (int)ItemView.Tag;
                var file = Adapter.Files[itemPosition];
                // With no subscriber the null-conditional call does nothing.
                Adapter.OnItemClicked?.Invoke(file);
            }


        }

        public delegate void ImageClickHandler(OnlineTestFileModel model);
    }
}
