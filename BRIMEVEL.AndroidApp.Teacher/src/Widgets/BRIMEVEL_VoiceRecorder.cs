/*
 * A voice-note widget that inflates its own layout into a host ViewGroup and either records a
 * microphone clip to a local file or plays a local or downloadable clip. InitView must run first,
 * because it creates the views and binds the click handlers that drive everything else. Recording
 * goes through IvRecord_Click, StartRecording (permission via RequestPermissionEvent, then a
 * recorder from MyMediaRecorder) and StopRecording, with ivRecord.Tag holding 0 while idle and 1
 * while recording. Playback goes through IvPlay_Click, which either downloads to audioFilePath or
 * drives a MediaPlayer. StartSeekChange and StartRecordingTimer poll on background threads and
 * post UI work through the activity until the disposed or timerRecordingCanceled flags stop them.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Java.Lang;
using Java.Text;
using Java.Util;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Exception = System.Exception;
using StringBuilder = System.Text.StringBuilder;
using Task = System.Threading.Tasks.Task;

namespace BRIMEVEL.AndroidApp.Teacher.Widgets
{
    public class BRIMEVEL_VoiceRecorder : Java.Lang.Object
    {
        private ImageView ivRecord;
        private ImageView ivPlay;
        private LinearLayout llPlayer;
        private ImageView ivDelete;
        private Activity activity;
        private MediaRecorder mediaRecorder;
        /// <summary>
        /// True from a successful TryStartRecording until StopRecording; IvRecord_Click and Dispose
        /// use it to decide whether a recorder is live.
        /// </summary>
        private bool recordingStarted;
        /// <summary>
        /// Start time of the current recording, in whole seconds since the epoch.
        /// </summary>
        private long recordingTime;
        private MediaPlayer mediaPlayer;
        private SeekBar seekBar;
        /// <summary>
        /// Set by Dispose; it ends the playback polling loop in StartSeekChange.
        /// </summary>
        private bool disposed;
        private ViewGroup view;
        /// <summary>
        /// Non-null while the clip still has to be fetched, which makes IvPlay_Click download
        /// instead of play. It is cleared after a successful download or a delete, unlike the
        /// public DownloadUrl, which keeps the URL.
        /// </summary>
        private string downloadUrl;
        public FileModel FileModel { get; set; }
        public event EventHandler OnBtnVoiceDescClicked;
        public event Func<int, bool> RequestPermissionEvent;
        public event Action<FileModel> OnFilePlayed;

		/// <summary>
		/// The setter prefixes the value with the app-specific external files directory and "/", so
		/// "voices" is stored as "&lt;external files dir&gt;/voices". It must be set before
		/// recording or calling SetAudio, since both build file paths from it.
		/// </summary>
		public string AudioDirectory
		{
			get
			{
				return audioDirectory;
			}
			set
			{
				var sb = new StringBuilder(Android.App.Application.Context.GetExternalFilesDir("").Path).Append("/")
					.Append(value);
				audioDirectory = sb.ToString();
			}
		}
		/// <summary>
		/// Local file that was last recorded, downloaded or targeted by SetAudio; it is null after
		/// a delete or a failed stop.
		/// </summary>
		public string AudioFilePath
		{
			get
			{
				return audioFilePath;
			}
		}

		private WebClient webClient;
        private bool isDownloading;
        private TextView tvDuration;
        private TextView tvCurrentStep;
        private ProgressBar progress;
		/// <summary>
		/// Set to true only when a recording finishes with a file, so callers can tell a fresh
		/// recording from a clip loaded by SetAudio.
		/// </summary>
		public bool IsNew;
        private TextView textViewTime;
        private ImageView imageViewMic;

        /// <summary>
        /// Pattern "m:ss"; StartRecordingTimer switches it to UTC so elapsed milliseconds format
        /// without a zone offset, e.g. 75 s shows as "1:15".
        /// </summary>
        private SimpleDateFormat timeFormatter;
        private int timerRecordingSecond;
        private bool timerRecordingCanceled;

        /// <summary>
        /// Chosen once in the constructor; it turns ivDelete into a description button instead of a
        /// delete button.
        /// </summary>
        private bool allowAddDesc;
        private string audioDirectory;

        private string audioFilePath;

        private bool hidden;
        /// <summary>
        /// Setting true collapses the host view. Setting false only updates the flag and does not
        /// show the view again. InitView must have run, since the setter uses the view.
        /// </summary>
        public bool Hidden
        {
            get { return hidden; }
            set
            {
                hidden = value;
                if (hidden)
                    view.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// URL last passed to SetAudio; LlDelete_Click clears it.
        /// </summary>
        public string DownloadUrl { get; set; }

        private bool readOnly;
        /// <summary>
        /// Setting true hides the record button. With allowAddDesc, ivDelete shows an
        /// add-description icon, or a check icon when FileModel has a TipAnswer; without it,
        /// ivDelete is hidden. Setting false changes nothing on screen, and the setter needs
        /// InitView to have run.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                if (readOnly)
                {
                    if (allowAddDesc)
                    {
                        if (string.IsNullOrEmpty(FileModel?.TipAnswer))
                            ivDelete.SetImageResource(Resource.Drawable.ic_btn_add_desc);
                        else
                            ivDelete.SetImageResource(Resource.Drawable.ic_check_win);
                    }
                    else
                        ivDelete.Visibility = ViewStates.Gone;
                    ivRecord.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// The activity is used for alerts, toasts, strings and RunOnUiThread posts from the
        /// background loops.
        /// </summary>
        public BRIMEVEL_VoiceRecorder(Activity activity = null, bool allowAddDesc = false)
        {
            this.activity = activity;
            timeFormatter = new SimpleDateFormat("m:ss", Locale.Default);
            this.allowAddDesc = allowAddDesc;
        }

        /// <summary>
        /// Seek bar units are 100 ms, so a user drag to progress 37 seeks to 3,700 ms. Programmatic
        /// updates from StartSeekChange are ignored, which avoids seeking the player to where it
        /// already is.
        /// </summary>
        private void SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (e.FromUser)
                mediaPlayer?.SeekTo(e.Progress * 100);
        }


        /// <summary>
        /// While downloadUrl is set, the first tap starts a download to audioFilePath with a pause
        /// icon and spinner, and a tap during the download cancels it. Otherwise the local file is
        /// played: the first tap creates, synchronously prepares and starts the player and raises
        /// OnFilePlayed, and later taps toggle pause and resume on the same player.
        /// </summary>
        private void IvPlay_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(downloadUrl))
            {
                if (isDownloading)
                    webClient?.CancelAsync();
                else
                {
                    ivPlay.SetImageResource(Resource.Drawable.ic_pause);
                    webClient = new WebClient();
                    webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
                    isDownloading = true;
                    progress.Visibility = ViewStates.Visible;
                    webClient.DownloadFileAsync(new Uri(downloadUrl), audioFilePath);
                }
            }
            else
            {
                if (!File.Exists(audioFilePath))
                    Utils.ShowAlert(activity, activity.GetString(Resource.String.file_not_found),
                        InteractiveAlertStyle.Error, null);
                else
                {
                    if (mediaPlayer == null)
                    {
                        mediaPlayer = new MediaPlayer();
                        mediaPlayer.SetDataSource(audioFilePath);
                        mediaPlayer.Prepare();
                        mediaPlayer.Start();
                        StartSeekChange();
                        if (FileModel != null)
                            OnFilePlayed?.Invoke(FileModel);
                    }
                    else
                    {
                        if (mediaPlayer.IsPlaying)
                        {
                            mediaPlayer.Pause();
                            return;
                        }

                        // The seek is skipped when the position already equals the duration.
                        if (mediaPlayer.CurrentPosition != mediaPlayer.Duration)
                            mediaPlayer.SeekTo(mediaPlayer.CurrentPosition);
                        mediaPlayer.Start();
                        // Each resume starts a new polling loop; the previous loop ended when
                        // playback paused.
                        StartSeekChange();
                    }
                }
            }
        }

        /// <summary>
        /// Either outcome hides the spinner and clears isDownloading. A cancel or error restores
        /// the download icon and keeps downloadUrl, so the next tap retries. Success clears
        /// downloadUrl, so later taps play the file, and shows its duration.
        /// </summary>
        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            progress.Visibility = ViewStates.Invisible;
            if (e.Cancelled || e.Error != null)
                ivPlay.SetImageResource(Resource.Drawable.ic_download);
            else
            {
                ivPlay.SetImageResource(Resource.Drawable.ic_play_green);
                downloadUrl = null;
                tvDuration.Text =
                    AudioPlayer.GetAudioLength(AudioPlayer.GetOGGDuration(audioFilePath));
            }

            isDownloading = false;
        }

        /// <summary>
        /// Releases the player, deletes the file and clears every path and URL, so the widget
        /// returns to its empty record state.
        /// </summary>
        private void LlDelete_Click(object sender, EventArgs e)
        {
            mediaPlayer?.Stop();
            mediaPlayer?.Dispose();
            mediaPlayer = null;
            seekBar.Progress = 0;
            FileManager.DeleteFile(audioFilePath);
            audioFilePath = null;
            downloadUrl = null;
            DownloadUrl = null;
            ivPlay.SetImageResource(Resource.Drawable.ic_play_green);
            ShowRecorder(true);
        }

        /// <summary>
        /// The sender is ivDelete, whose Tag was set in BindListeners to wrap FileModel for the
        /// handler.
        /// </summary>
        private void LlDesc_Click(object sender, EventArgs e)
        {
            OnBtnVoiceDescClicked.Invoke(sender, e);
        }

        /// <summary>
        /// The record button and the player panel are mutually exclusive.
        /// </summary>
        private void ShowRecorder(bool show)
        {
            if (show)
            {
                ivRecord.Visibility = ViewStates.Visible;
                llPlayer.Visibility = ViewStates.Gone;
            }
            else
            {
                ivRecord.Visibility = ViewStates.Gone;
                llPlayer.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The Tag flips to 1 only if StartRecording actually started the recorder, so a refused
        /// permission or a failed start leaves the button idle.
        /// </summary>
        private async void IvRecord_Click(object sender, EventArgs e)
        {
            if (((int)ivRecord.Tag) == 0)
            {
                await StartRecording();
                if (recordingStarted)
                {
                    ivRecord.Tag = 1;
                    ivRecord.SetImageResource(Resource.Drawable.ic_square);
                    StartRecordingTimer();
                }
            }
            else
            {
                StopRecording();
                // If Stop throws, StopRecording logs it, releases the recorder and drops the file,
                // so audioFilePath is null and the recorder stays shown.
                if (!recordingStarted)
                {
                    ivRecord.Tag = 0;
                    ivRecord.SetImageResource(Resource.Drawable.ic_circle);
                    StopRecordingTimer();
                    if (audioFilePath != null)
                    {
                        // The duration label is read from the finished file before the player
                        // panel replaces the record button.
                        tvDuration.Text =
                            AudioPlayer.GetAudioLength(AudioPlayer.GetOGGDuration(audioFilePath));
                        ShowRecorder(false);
                        IsNew = true;
                    }
                }
            }
        }

        /// <summary>
        /// The timer loop checks the flag about once a second, so one more fade pulse may still run
        /// after this call.
        /// </summary>
        private void StopRecordingTimer()
        {
            timerRecordingCanceled = true;
            textViewTime.Visibility = ViewStates.Gone;
            imageViewMic.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// A background loop posts a pulse to the UI thread every 1,000 ms: a 500 ms fade-out, then
        /// an increment of the counter and a new label, then a 500 ms fade-in. The counter advances
        /// only when a fade-out ends, so after the third pulse the label reads "0:03".
        /// </summary>
        private void StartRecordingTimer()
        {
            timerRecordingCanceled = false;
            timerRecordingSecond = 0;
            timeFormatter.TimeZone = Java.Util.TimeZone.GetTimeZone("UTC");
            textViewTime.Visibility = ViewStates.Visible;
            imageViewMic.Visibility = ViewStates.Visible;
            Task.Run(() =>
            {
                while (true)
                {
                    if (timerRecordingCanceled)
                        break;

                    activity.RunOnUiThread(() =>
                    {
                        var animatorOld = Android.Animation.ValueAnimator.OfFloat(1, 0);
                        animatorOld.SetDuration(500);
                        animatorOld.Update += (object s, Android.Animation.ValueAnimator.AnimatorUpdateEventArgs e) =>
                        {
                            textViewTime.Alpha = (float)e.Animation.AnimatedValue;
                            imageViewMic.Alpha = (float)e.Animation.AnimatedValue;
                        };
                        animatorOld.AnimationEnd += (object s, EventArgs e) =>
                        {
                            timerRecordingSecond++;
                            textViewTime.Text =
                                    timeFormatter.Format(new Date(timerRecordingSecond * 1000));

                            var animatorNew = Android.Animation.ValueAnimator.OfFloat(0, 1);
                            animatorNew.SetDuration(500);
                            animatorNew.Update += (object ss, Android.Animation.ValueAnimator.AnimatorUpdateEventArgs ee) =>
                            {
                                textViewTime.Alpha = (float)ee.Animation.AnimatedValue;
                                imageViewMic.Alpha = (float)ee.Animation.AnimatedValue;
                            };
                            animatorNew.Start();
                        };
                        animatorOld.Start();
                    });
                    System.Threading.Thread.Sleep(1000);
                }
            });
        }


        /// <summary>
        /// Clears the host, inflates the layout into it, looks up the child views, marks the record
        /// button idle, binds handlers and shows the recorder. FileModel is assigned before
        /// BindListeners because the description button's Tag captures it there. Every other member
        /// that touches views needs this call first.
        /// </summary>
        public void InitView(ViewGroup view, FileModel fileModel = null)
        {
			view.RemoveAllViews();
			this.view = view;
            FileModel = fileModel;
            view.AddView(LayoutInflater.From(view.Context).Inflate(Resource.Layout.layout_voice_recorder, null, false));

            ivRecord = view.FindViewById<ImageView>(Resource.Id.iv_record);
            llPlayer = view.FindViewById<LinearLayout>(Resource.Id.ll_player);
            ivDelete = view.FindViewById<ImageView>(Resource.Id.iv_delete);
            ivPlay = view.FindViewById<ImageView>(Resource.Id.iv_play);
            seekBar = view.FindViewById<SeekBar>(Resource.Id.sb_voice);
            tvDuration = view.FindViewById<TextView>(Resource.Id.tv_audio_duration);
            tvCurrentStep = view.FindViewById<TextView>(Resource.Id.tv_audio_current_step);
            progress = view.FindViewById<ProgressBar>(Resource.Id.pb_loading);
            textViewTime = view.FindViewById<TextView>(Resource.Id.textViewTime);
            imageViewMic = view.FindViewById<ImageView>(Resource.Id.imageViewMic);
            ivRecord.Tag = 0;
            BindListeners();
            ShowRecorder(true);
        }

        /// <summary>
        /// ivDelete gets exactly one of its two roles here, chosen by allowAddDesc.
        /// </summary>
        private void BindListeners()
        {
            ivRecord.Click += IvRecord_Click;
            if (allowAddDesc)
            {
                ivDelete.Tag = new JavaModelForTag { CSharpObject = FileModel };
                ivDelete.Click += LlDesc_Click;
            }
            else
                ivDelete.Click += LlDelete_Click;
            ivPlay.Click += IvPlay_Click;
            seekBar.ProgressChanged += SeekBar_ProgressChanged;
        }

        /// <summary>
        /// The seek bar max is the file duration in 100 ms units, e.g. 12,345 ms gives 123. The
        /// loop polls every 100 ms while the player is playing and the widget is not disposed,
        /// posting position and elapsed text to the UI thread. It stops on pause or completion, and
        /// then the icon returns to play.
        /// </summary>
        private async void StartSeekChange()
        {
            seekBar.Max = (int)(AudioPlayer.GetOGGDuration(audioFilePath) / 100);
            ivPlay.SetImageResource(Resource.Drawable.ic_pause);
            tvCurrentStep.Text = AudioPlayer.GetAudioLength(mediaPlayer?.CurrentPosition ?? 0);
            await Task.Run(() =>
            {
                try
                {
                    while (!disposed)
                    {
                        if (!(mediaPlayer?.IsPlaying ?? false))
                            break;
                        System.Threading.Thread.Sleep(100);
                        activity.RunOnUiThread(() =>
                        {
                            seekBar.Progress = (mediaPlayer?.CurrentPosition ?? 0) / 100;
                            tvCurrentStep.Text = AudioPlayer.GetAudioLength(mediaPlayer?.CurrentPosition ?? 0);
                        });
                    }
                }
                catch (System.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            });
            ivPlay.SetImageResource(Resource.Drawable.ic_play_green);
        }

        /// <summary>
        /// The permission request runs on a background thread through RequestPermissionEvent with
        /// the record-audio request code. The handler must return true when recording is allowed;
        /// false or an exception aborts before any recorder is obtained. Any other failure shows a
        /// generic alert and logs the error.
        /// </summary>
        private async Task StartRecording()
        {
            try
            {
                var should = await Task.Run(() =>
                {
                    try
                    {
                        if (!RequestPermissionEvent.Invoke(ReadExternalStoragePermission.REQUEST_RECORD_AUDIO))
                        {
                            Utils.ToastShow(activity, activity.GetString(Resource.String.caution_allowRecord),
                                true);
                            return false;
                        }

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                        return false;
                    }
                });
                if (!should)
                    return;

				FileManager.CreateDirectory(AudioDirectory);
                // Naming the file by DateTime.Now.Ticks gives each recording a new file under
                // AudioDirectory.
                audioFilePath = new StringBuilder(AudioDirectory).Append("/").Append(DateTime.Now.Ticks).Append(".ogg").ToString();
				mediaRecorder = MyMediaRecorder.GetInstance(activity);
                mediaRecorder.SetAudioSource(AudioSource.Mic);
                mediaRecorder.SetOutputFile(audioFilePath);
                mediaRecorder.SetOutputFormat(OutputFormat.AacAdts);
                mediaRecorder.SetAudioEncoder(AudioEncoder.Aac);

                // recordingTime is stamped only on success; on failure recordingStarted stays
                // false, so IvRecord_Click leaves the button idle.
                recordingStarted = TryStartRecording();
                if (recordingStarted)
                    recordingTime = JavaSystem.CurrentTimeMillis() / 1000;
                else
                    Utils.ShowAlert(activity, Application.Context.GetString(Resource.String.there_is_a_problem), InteractiveAlertStyle.Error, null);
            }
            catch (Java.Lang.Exception ex)
            {
                Utils.ShowAlert(activity, Application.Context.GetString(Resource.String.there_is_a_problem), InteractiveAlertStyle.Error, null);
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                Utils.ShowAlert(activity, Application.Context.GetString(Resource.String.there_is_a_problem), InteractiveAlertStyle.Error, null);
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Prepare and Start each get two attempts, one second apart, on the calling thread.
        /// Exceptions are logged, not thrown. The result is false if either step fails twice, and
        /// Start is never tried after a failed Prepare.
        /// </summary>
        bool TryStartRecording()
        {
            Func<bool> tryPrepare = () =>
            {
                try
                {
                    mediaRecorder.Prepare();
                    return true;
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }

                return false;
            };
            if (!tryPrepare())
            {
                System.Threading.Thread.Sleep(1000);
                if (!tryPrepare())
                    return false;
            }

            Func<bool> tryStart = () =>
            {
                try
                {
                    mediaRecorder.Start();
                    return true;
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }

                return false;
            };
            if (!tryStart())
            {
                System.Threading.Thread.Sleep(1000);
                if (!tryStart())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The file name is the last segment of the URL, placed in AudioDirectory, so ".../abc.ogg"
        /// maps to "&lt;AudioDirectory&gt;/abc.ogg". If that file already exists, only its duration
        /// is shown; otherwise the folder is created, downloadUrl is set and the play button shows
        /// a download icon. In both cases the player panel replaces the recorder, and failures are
        /// only logged.
        /// </summary>
        internal void SetAudio(string url)
        {
            try
            {
                DownloadUrl = url;
                string fileName = System.IO.Path.GetFileName(url);
                string fileUri = System.IO.Path.Combine(AudioDirectory, fileName);
                audioFilePath = fileUri;

                if (FileManager.Exists(fileUri))
                    tvDuration.Text =
                        AudioPlayer.GetAudioLength(AudioPlayer.GetOGGDuration(audioFilePath));
                else
                {
					FileManager.CreateDirectory(System.IO.Path.GetDirectoryName(fileUri));

					downloadUrl = url;
                    ivPlay.SetImageResource(Resource.Drawable.ic_download);
                }


                ShowRecorder(false);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Both paths leave recordingStarted false and the recorder released. The file is kept only
        /// when Stop succeeds.
        /// </summary>
        void StopRecording()
        {
            try
            {
                // If Stop throws, the recorder is still released and the unusable file is dropped.
                mediaRecorder?.Stop();
                mediaRecorder?.Release();
                mediaRecorder = null;
                recordingStarted = false;
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                mediaRecorder?.Release();
                mediaRecorder = null;
                recordingStarted = false;
                FileManager.DeleteFile(audioFilePath);
                audioFilePath = null;
            }
        }

        /// <summary>
        /// Raising the flags first lets both background loops exit. Any live recording is stopped,
        /// the player is released and the inflated children are disposed. Errors are logged so
        /// base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                disposed = true;
                timerRecordingCanceled = true;
                if (recordingStarted)
                    StopRecording();
                mediaPlayer?.Stop();
                mediaPlayer?.Dispose();
                mediaPlayer = null;
                for (int i = 0; i < view.ChildCount; i++)
                {
                    view.GetChildAt(i)?.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            base.Dispose(disposing);
        }
    }
}
