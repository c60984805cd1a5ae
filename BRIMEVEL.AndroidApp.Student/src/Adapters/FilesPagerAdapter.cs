/*
 * Backs a ViewPager with one page per Tbl_File, showing a zoomable photo, a video view or a music
 * icon depending on the file's type. InstantiateItem inflates each page and, for videos, registers
 * its VideoView in the public videoViews list, tagged with the file's id. DestroyItem removes the
 * page and drops that registered view again, so videoViews holds only the video pages currently
 * instantiated. Taps on the music icon are forwarded through OnMusicImageViewClick without saying
 * which file was tapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Net;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Student.Database;
using Android.Views;
using Android.Widget;
using ImageViews.Photo;
using Java.IO;
using Java.Lang;
using AndroidX.RecyclerView.Widget;
using Android.Util;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class FilesPagerAdapter : PagerAdapter
    {

        LayoutInflater inflater;



        List<Tbl_File> files;
        public delegate void OnMusicImageViewClickHandle();
        public event OnMusicImageViewClickHandle OnMusicImageViewClick;

        /// <summary>
        /// Path.Combine with a single argument just returns the app's personal folder path, where
        /// file contents are looked up by id-based names.
        /// </summary>
        string rootPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
        public List<VideoView> videoViews = new List<VideoView>();

        public FilesPagerAdapter(Context context, List<Tbl_File> files, ViewPager viewPager)
        {
            inflater = LayoutInflater.From(context);
            this.files = files;
        }


        public override int Count => files.Count;

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((View)@object);
            try
            {
                var tbl_file = files[position];
                // Uses the same id rule as the tag set in InstantiateItem: the session file id
                // when positive, else the calendar file id. Single throws when no video view (or
                // more than one) has that tag, as for image or music pages, and the empty catch
                // turns that into a no-op.
                var id = tbl_file.SessionFileNameId > 0 ? tbl_file.SessionFileNameId : tbl_file.EducationalCalendarFileId;
                videoViews.Remove(videoViews.Single(x => (long)x.Tag == id));
            }
            catch { }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var tbl_file = files[position];
            var view = inflater.Inflate(Resource.Layout.file_item_pager, container, false);
            view.SetBackgroundResource(Resource.Color.White);
            var imageView = view.FindViewById<PhotoView>(Resource.Id.imageView);
            var videoView = view.FindViewById<VideoView>(Resource.Id.videoView);
            var musicImageView = view.FindViewById<ImageView>(Resource.Id.musicImageView);
            if (tbl_file.FileType == (int)FileManager.FileTypes.Image)
            {
                musicImageView.Visibility = ViewStates.Gone;
                imageView.Visibility = ViewStates.Visible;
                videoView.Visibility = ViewStates.Gone;
                // Calendar files are stored as "teacher_" plus their id, session files as the bare
                // id; for example, calendar file 42 resolves to the personal folder's teacher_42.
                var path = tbl_file.IsEducationalCalendarFile ? System.IO.Path.Combine(rootPath, "teacher_" + tbl_file.EducationalCalendarFileId.ToString()) : System.IO.Path.Combine(rootPath, tbl_file.SessionFileNameId.ToString());
                var file = new File(path);
                imageView.SetImageURI(Android.Net.Uri.FromFile(file));
                file.Dispose();
            }
            else if (tbl_file.FileType == (int)FileManager.FileTypes.Video)
            {
                musicImageView.Visibility = ViewStates.Gone;
                imageView.Visibility = ViewStates.Gone;
                videoView.Visibility = ViewStates.Visible;
                // The tag lets DestroyItem and outside code find this page's VideoView; no video
                // source is set here.
                videoView.Tag = tbl_file.SessionFileNameId > 0 ? tbl_file.SessionFileNameId : tbl_file.EducationalCalendarFileId;
                videoViews.Add(videoView);
               
            }
            else if (tbl_file.FileType == 6)
            {
                imageView.Visibility = ViewStates.Gone;
                videoView.Visibility = ViewStates.Gone;
                musicImageView.Visibility = ViewStates.Visible;
                musicImageView.SetImageResource(Resource.Drawable.default_music);
                // A new handler is attached to each inflated page, so a tap on that page's icon
                // raises the event once.
                musicImageView.Click += (s, e) =>
                {
                    OnMusicImageViewClick?.Invoke();
                };
            }
            // Other file types fall through with all three views at their layout-defined
            // visibility. Each page is added to the container here and the view itself is returned
            // as the page key.
            container.AddView(view);
            return view;
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            // The key object returned by InstantiateItem is the inflated view, so a page matches
            // only its own view.
            return view.Equals(@object);
        }
    }
}
