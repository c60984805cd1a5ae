/*
 * Pages through downloaded files and plays audio or video for the page in view. OnCreate reads a
 * starting id and an ordered id array from the intent. It loads the matching Tbl_File rows from
 * the local database, puts them in the array's order, and hands them to FilesPagerAdapter in a
 * ViewPager. Each page change stops any playback, then plays the new page's file: audio through a
 * MediaPlayer driven by a MediaController that this activity serves, or video through the
 * adapter's VideoView. OnStop stops both kinds of playback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Collection;
using AndroidX.ViewPager.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace BRIMEVEL.AndroidApp.Student.Screens.ManageFiles
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", Exported = false)]
    public class ShowMediaActivity : AppCompatActivity, MediaController.IMediaPlayerControl, MediaPlayer.IOnPreparedListener
    {
        /// <summary>
        /// Both keys are read in OnCreate: IDS gives the page order and SELECTED_ID gives the
        /// starting page.
        /// </summary>
        public static string SELECTED_ID = "BRIMEVEL.AndroidApp.Student.Screens.ManageFiles.ShowImageActivity.SELECTED_ID";

        public static string IDS = "BRIMEVEL.AndroidApp.Student.Screens.ManageFiles.ShowImageActivity.IDS";


        private DB db = new DB();
        private long selectedId;
        private List<long> ids;
        /// <summary>
        /// Bound to the main looper so the controller is shown on the UI thread.
        /// </summary>
        private Handler handler = new Handler(Looper.MainLooper);

        /// <summary>
        /// Set only while an audio page is loaded; the control members below call it directly, so
        /// they need it to be non-null.
        /// </summary>
        MediaPlayer mediaPlayer;
        VideoView videoPlayer;
        MediaController mediaController;
        FilesPagerAdapter adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.SetContentView(Resource.Layout.show_non_image_media_layout);

            base.OnCreate(savedInstanceState);

            // The controller is bound to this activity, which forwards play, pause and seek to
            // mediaPlayer.
            mediaController = new MediaController(this);
            mediaController.SetMediaPlayer(this);


            selectedId = Intent.GetLongExtra(SELECTED_ID, 0);
            long[] idArray = Intent.GetLongArrayExtra(IDS);
            ViewPager viewPager = FindViewById<ViewPager>(Resource.Id.view_pager);


            ids = idArray.ToList();

            // The query returns rows in database order, so the loop rebuilds the list in ids
            // order; Single throws if an id has no row.
            var files = db.Table<Database.Tbl_File>().Where(x => ids.Contains(x.Id)).ToList();

            var outputFiles = new List<Tbl_File>();
            foreach (var id in ids)
            {
                outputFiles.Add(files.Single(x => x.Id == id));
            }

            adapter = new FilesPagerAdapter(this, outputFiles, viewPager);
            viewPager.Adapter = adapter;


            viewPager.PageSelected += ViewPager_PageSelected;


            // The tap toggles the controller: it hides it when shown, or shows it again through
            // OnPrepared when audio is loaded.
            adapter.OnMusicImageViewClick += delegate
            {

                if (mediaController.IsShowing)
                {
                    mediaController.Hide();
                }
                else if (mediaPlayer != null)
                {
                    OnPrepared(mediaPlayer);
                }
            };


            int index = ids.IndexOf(selectedId);
            // Posted so the pager has its pages before the jump; the page handler is then called
            // directly, so playback starts even if the jump raises no page event.
            viewPager.Post(() =>
                                {
                                    viewPager.SetCurrentItem(index, false);
                                    ViewPager_PageSelected(null, new ViewPager.PageSelectedEventArgs(index));
                                });


        }

        protected override void OnStop()
        {
            StopAudio();
            StopVideo();

            base.OnStop();
        }

        private void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {

            var fileId = ids[e.Position];
            var file = db.Table<Tbl_File>().FirstOrDefault(x => x.Id == fileId);

            StopAudio();
            StopVideo();

            string path;

            // Files sit in the Personal folder, named by SessionFileNameId when it is positive,
            // otherwise "teacher_" plus EducationalCalendarFileId. For example, SessionFileNameId
            // 0 and EducationalCalendarFileId 42 give Personal/teacher_42, with itemId 42.
            string downloadFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));

            long itemId;
            if (file.SessionFileNameId > 0)
            {
                itemId = file.SessionFileNameId;
                path = System.IO.Path.Combine(downloadFolder, itemId.ToString());
            }
            else
            {
                itemId = file.EducationalCalendarFileId;
                path = System.IO.Path.Combine(downloadFolder, "teacher_" + file.EducationalCalendarFileId.ToString());
            }

            // Type 6 plays as audio and type 2 as video; any other type starts nothing.
            if (file.FileType == 6)
            {
                PlayAudio(path);
            }
            else if (file.FileType == 2)
            {
                PlayVideo(path, itemId);
            }


        }

        private void StopVideo()
        {
            try
            {
                if (videoPlayer != null)
                {
                    videoPlayer.StopPlayback();
                }
            }
            catch { }



        }


        private void PlayVideo(string path, long itemId)
        {

            try
            {
                // Picks the adapter's VideoView whose Tag equals the item id; a missing view or a
                // failing call ends in the catch and nothing plays.
                videoPlayer = adapter.videoViews.SingleOrDefault(x => (long)x.Tag == itemId);

                videoPlayer.SetVideoURI(Android.Net.Uri.FromFile(new Java.IO.File(path)));

                videoPlayer.SetMediaController(mediaController);

                videoPlayer.Start();
            }
            catch { }


        }

        /// <summary>
        /// Runs before every new page and in OnStop, so at most one player from this activity is
        /// alive.
        /// </summary>
        private void StopAudio()
        {
            try
            {
                if (mediaPlayer != null)
                {
                    mediaController.Hide();
                    mediaPlayer.Stop();
                    // The released player is cleared from the field, so the controller is not
                    // shown for it after release.
                    mediaPlayer.Release();
                    mediaPlayer = null;
                }
            }
            catch { }

        }


        private void PlayAudio(string path)
        {
            // OnPrepared is registered as the listener so the controller can be shown for this
            // player.
            mediaPlayer = new MediaPlayer();

            mediaPlayer.SetOnPreparedListener(this);

            // A missing or unreadable file ends in the empty catch, which leaves mediaPlayer set
            // but not started.
            try
            {
                //audio file path
                Java.IO.FileInputStream fileInputStream = new Java.IO.FileInputStream(path);

                mediaPlayer.SetDataSource(fileInputStream.FD);

                mediaPlayer.SetAudioStreamType(Android.Media.Stream.Music);

                mediaPlayer.Prepare();
                mediaPlayer.Start();

            }
            catch (Exception)
            {

            }



        }



        /// <summary>
        /// These control members, called by MediaController, read mediaPlayer directly and need an
        /// audio page to be loaded.
        /// </summary>
        public int AudioSessionId
        {
            get
            {


                return mediaPlayer.AudioSessionId;
            }
        }

        public int BufferPercentage
        {
            get
            {

                // Returns a constant 0, since the audio plays from a local file descriptor.
                return 0;
            }
        }

        public int CurrentPosition
        {
            get
            {

                return mediaPlayer.CurrentPosition;
            }
        }

        public int Duration
        {
            get
            {



                return mediaPlayer.Duration;
            }
        }

        public bool IsPlaying
        {
            get
            {

                return mediaPlayer.IsPlaying;
            }
        }

        /// <summary>
        /// All three capabilities return true, so the controller offers pause and seeking in both
        /// directions.
        /// </summary>
        public bool CanPause()
        {

            return true;
        }

        public bool CanSeekBackward()
        {
            return true;
        }

        public bool CanSeekForward()
        {
            return true;
        }

        public void Pause()
        {
            mediaPlayer.Pause();

        }

        public void SeekTo(int pos)
        {

            mediaPlayer.SeekTo(pos);
        }

        public void Start()
        {
            mediaPlayer.Start();

        }

        /// <summary>
        /// Rebinds the controller and anchors it to show_FL, then posts Show to the main looper;
        /// the music image tap also calls this to show the controller again.
        /// </summary>
        public void OnPrepared(MediaPlayer mp)
        {

            mediaController.SetMediaPlayer(this);
            mediaController.SetAnchorView(FindViewById<RelativeLayout>(Resource.Id.show_FL));

            handler.Post(() =>
            {
                mediaController.Enabled = true;
                mediaController.Show();
            });
        }
    }
}
