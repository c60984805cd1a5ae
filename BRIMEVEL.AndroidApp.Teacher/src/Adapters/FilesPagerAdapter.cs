/*
 * Pages through a list of stored files in a ViewPager, building one page per file that shows an
 * image, a video view or a music icon depending on the file's type byte. InstantiateItem inflates
 * and adds the page and returns the view itself as the page key, which IsViewFromObject compares
 * by equality; DestroyItem removes the page again. Video views are collected in the public
 * videoViews list, tagged with their file's ID, so callers can reach the players of live pages,
 * and they are taken out when their page is destroyed. Taps on the music icon raise
 * OnMusicImageViewClick with no arguments.
 */
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    class FilesPagerAdapter : PagerAdapter
    {
        Android.Views.LayoutInflater inflater;
        /// <summary>
        /// Holds the video views of instantiated pages; each entry's Tag is the file ID that
        /// DestroyItem uses to find it.
        /// </summary>
        public List<VideoView> videoViews = new List<VideoView>();
        List<Database.Tbl_File> files;

        public delegate void OnMusicImageViewClickHandle();
        public event OnMusicImageViewClickHandle OnMusicImageViewClick;

        /// <summary>
        /// Path.Combine with a single argument returns it unchanged, so this is the app's Personal
        /// folder, and image files are read from directly inside it.
        /// </summary>
        string rootPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));

        public FilesPagerAdapter(Android.Content.Context context, List<Database.Tbl_File> files,ViewPager viewPager)
        {
            inflater = Android.Views.LayoutInflater.From(context);
            this.files = files;
        }

        public override int Count => files.Count;

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);

            try
            {
                var file = files[position];
                // Uses the same ID rule as InstantiateItem: SessionFileNameId when it is positive,
                // otherwise EducationalCalendarFileId, so a session file with ID 12 is matched by
                // Tag 12.
                var id = file.SessionFileNameId > 0 ? file.SessionFileNameId : file.EducationalCalendarFileId;
                // Single throws when no video view, or more than one, has this tag, as happens for
                // image and audio pages; the empty catch ignores that, and the page has already
                // been removed above.
                videoViews.Remove(videoViews.Single(x => (long)x.Tag == id));
            }
            catch { }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var item = files[position];

            View view = inflater.Inflate(Resource.Layout.file_list_item, container,false);
            view.SetBackgroundResource(Resource.Color.backgroundColor);

            var photoView = view.FindViewById<ImageViews.Photo.PhotoView>(Resource.Id.photoView);
            var videoView = view.FindViewById<VideoView>(Resource.Id.videoView);
            var musicImageView = view.FindViewById<ImageView>(Resource.Id.mImageView);

            if (item.FileType == (byte)Helpers.FileManager.FileTypes.Image)
            {
                musicImageView.Visibility = ViewStates.Gone;
                photoView.Visibility = ViewStates.Visible;
                videoView.Visibility = ViewStates.Gone;
                // Calendar files are named with a prefix and session files by their bare ID; for
                // example, EducationalCalendarFileId 7 reads "teacher_7" and SessionFileNameId 12
                // reads "12", both under rootPath.
                var path = Path.Combine(rootPath, item.IsEducationalCalendarFile ? $"teacher_" + item.EducationalCalendarFileId : item.SessionFileNameId.ToString());
                var dir = new Java.IO.File(path);
                photoView.SetImageURI(Android.Net.Uri.FromFile(dir));
                dir.Dispose();
            }
            else if (item.FileType == (byte)Helpers.FileManager.FileTypes.Video)
            {
                musicImageView.Visibility = ViewStates.Gone;
                photoView.Visibility = ViewStates.Gone;
                videoView.Visibility = ViewStates.Visible;
                // No video source is set here; the view only gets its tag and its entry in
                // videoViews.
                videoView.Tag = item.SessionFileNameId > 0 ? item.SessionFileNameId : item.EducationalCalendarFileId;
                videoViews.Add(videoView);
            }
            else if (item.FileType == (byte)Helpers.FileManager.FileTypes.Audio)
            {
                photoView.Visibility = ViewStates.Gone;
                videoView.Visibility = ViewStates.Gone;
                musicImageView.Visibility = ViewStates.Visible;
                musicImageView.SetImageResource(Resource.Drawable.img_music_200);
                // The handler is attached to a freshly inflated view, so each audio page carries
                // exactly one handler.
                musicImageView.Click += (s, e) =>
                {
                    OnMusicImageViewClick?.Invoke();
                };
            }

            container.AddView(view);

            return view;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view.Equals(@object);
        }
    }
}
