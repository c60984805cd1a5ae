/*
 * Shows a pager of stored files in the order the caller passed and plays the audio or video of the
 * selected page. OnCreate reads the selected id and the ordered id array from the intent, loads
 * the matching Tbl_File rows, reorders them to match, then jumps to the selected page. Each page
 * change, and OnStop, stops any audio and video before the new page's media file is opened from
 * the documents folder. The activity is itself the player behind the media controller, forwarding
 * those members to the audio MediaPlayer, so they need an audio player to exist.
 */
using Android.App;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using Java.Interop;
using Java.IO;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Environment = System.Environment;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", Exported = false)]
    public class ShowMediaActivity : AppCompatActivity, MediaController.IMediaPlayerControl, MediaPlayer.IOnPreparedListener
    {
        private DB db = new DB();
        private Handler handler = new Handler(Looper.MainLooper);
        /// <summary>
        /// Intent extra keys: callers put the chosen file id under SELECTED_ID and the ordered id
        /// array under IDS.
        /// </summary>
        public static string SELECTED_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles.ShowImageActivity.SELECTED_ID";
        public static string IDS = "BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles.ShowImageActivity.IDS";
        long selectedId = 0;
        List<long> ids;
        /// <summary>
        /// Holds only the audio player; it is null whenever no audio is loaded, because StopAudio
        /// always clears it.
        /// </summary>
        MediaPlayer mediaPlayer;
        VideoView videoPlayer;
        MediaController mediaController;
        FilesPagerAdapter adapter;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.show_media);
            base.OnCreate(savedInstanceState);

            // The controller drives playback through this activity's IMediaPlayerControl members.
            mediaController = new BRIMEVELMediaController(this);
            mediaController.SetMediaPlayer(this);

            // * * * * * * * * * * * * * * * * * * *
            // * get id extra from last activity
            // * * * * * * * * * * * * * * * * * * *
            selectedId = Intent.GetLongExtra(SELECTED_ID, 0);
            long[] ids = Intent.GetLongArrayExtra(IDS);

            ViewPager viewPager = FindViewById<ViewPager>(Resource.Id.viewPager);

            this.ids = ids.ToList();

            // The query returns rows in store order, so the loop below rebuilds the list in the
            // order of the ids.
            var tbl_Files = db.Table<Tbl_File>().Where(x => this.ids.Contains(x.Id)).ToList();

            var new_tbl_Files = new List<Tbl_File>();

            foreach (var id in this.ids)
            {
                // For example, ids [5, 2] with rows returned as [2, 5] yields [5, 2]; Single
                // throws if an id has no row.
                new_tbl_Files.Add(tbl_Files.Single(x => x.Id == id));
            }

            adapter = new FilesPagerAdapter(this, new_tbl_Files, viewPager);

            viewPager.Adapter = adapter;

            viewPager.PageSelected += ViewPager_PageSelected;

            // Tapping the music image toggles the controller: it hides it if shown, otherwise
            // shows it again through OnPrepared while a player exists.
            adapter.OnMusicImageViewClick += delegate {

                if (mediaController.IsShowing == true)
                {
                    mediaController.Hide();
                }
                else if (mediaPlayer != null)
                {
                    OnPrepared(mediaPlayer);
                }

            };

            // Page index of the selected file in the ordered list; the pager positions match ids
            // because the adapter got its rows in the same order.
            int index = this.ids.IndexOf(selectedId);

            // Posted so the jump runs after the pager is laid out; the handler is then called
            // directly so the first page's media starts without relying on the pager raising
            // PageSelected.
            viewPager.Post(() => {

                viewPager.SetCurrentItem(index, false);

                ViewPager_PageSelected(null, new ViewPager.PageSelectedEventArgs(index));
            
            });

        }

        /// <summary>
        /// Stops playback when the activity is no longer visible.
        /// </summary>
        protected override void OnStop()
        {
            StopAudio();
            StopVideo();

            base.OnStop();
        }

        private void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // The position maps straight into ids, because the adapter's rows follow the same
            // order.
            var itemId = ids[e.Position];

            var item = db.Table<Tbl_File>().FirstOrDefault(x => x.Id == itemId);

            // Stopping first ensures only one media source plays; StopAudio also nulls
            // mediaPlayer.
            StopAudio();
            StopVideo();

            // With a single argument Path.Combine just returns the documents folder path.
            string basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));

            string path;

            long fileId;

            // Session files are stored under their numeric id; otherwise the name is prefixed,
            // e.g. SessionFileNameId 0 and EducationalCalendarFileId 42 gives basePath/teacher_42
            // with fileId 42.
            if (item.SessionFileNameId > 0)
            {
                fileId = item.SessionFileNameId;
                path = Path.Combine(basePath, item.SessionFileNameId.ToString());
            }
            else
            {
                fileId = item.EducationalCalendarFileId;
                path = Path.Combine(basePath, $"teacher_{item.EducationalCalendarFileId}");
            }

            switch (item.FileType)
            {
                case 6: //music
                    PlayAudio(path);
                    break;
                case 2: // Video
                    PlayVideo(path, fileId);
                    break;
                // Other file types start no playback.
                default:
                    break;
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
                // Finds the page's VideoView by its Tag, which must hold the same long id as
                // fileId; if no view matches, the next line throws and the catch swallows it.
                videoPlayer = adapter.videoViews.SingleOrDefault(x => (long)x.Tag == itemId);

                videoPlayer.SetVideoURI(global::Android.Net.Uri.FromFile(new Java.IO.File(path)));
                // The shared controller is attached to the video view, so it drives the video
                // directly rather than going through this activity.
                videoPlayer.SetMediaController(mediaController);
                videoPlayer.Start();
            }
            catch
            {

            }
        }

        private void StopAudio()
        {
            try
            {
                if (mediaPlayer != null)
                {
                    // Hides the controller before releasing the player so it stops calling into
                    // it.
                    mediaController.Hide();
                    mediaPlayer.Stop();
                    mediaPlayer.Release();
                }
            }
            catch { }
            // Cleared outside the try so the reference is dropped even if Stop or Release throws;
            // the music-tap handler treats null as no audio.
            mediaPlayer = null;
        }

        private void PlayAudio(string path)
        {
            // A new player is created for each audio page; the prepared listener is set before
            // Prepare so the controller gets shown.
            mediaPlayer = new MediaPlayer();
            mediaPlayer.SetOnPreparedListener(this);

            try
            {
                // A missing or unreadable file throws here and is swallowed, leaving a non-null
                // player that never started.
                FileInputStream fileInputStream = new FileInputStream(path);
                mediaPlayer.SetDataSource(fileInputStream.FD);
                mediaPlayer.SetAudioStreamType(global::Android.Media.Stream.Music);
                mediaPlayer.Prepare();
                mediaPlayer.Start();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// These IMediaPlayerControl members dereference mediaPlayer directly, so the controller
        /// must only call them while an audio player exists.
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
                // Always reports 0: no buffering progress is tracked.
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
        /// Pause and both seek directions are always offered.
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
        /// Also called directly from the music-tap handler to reshow the controller; it re-binds
        /// the controller to this activity and anchors it to the root layout.
        /// </summary>
        public void OnPrepared(MediaPlayer mp)
        {
            mediaController.SetMediaPlayer(this);
            mediaController.SetAnchorView(FindViewById<RelativeLayout>(Resource.Id.relativeLayout));

            // Enabling and showing go through the main-looper handler so they run on the UI
            // thread.
            handler.Post(() =>
            {

                mediaController.Enabled = true;

                mediaController.Show();
            });
        }
    }
}
