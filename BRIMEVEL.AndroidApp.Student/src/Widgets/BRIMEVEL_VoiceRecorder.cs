/*
 * Drives a voice-note widget that records microphone audio to a file, or downloads a remote audio
 * file, and plays it back with a seek bar. InitView inflates the layout into a caller's container
 * and wires the clicks, so it has to run before any member that touches views. The record button
 * toggles between StartRecording and StopIfIsRecording while a background loop blinks an
 * elapsed-time label. A finished recording, or a file set through SetAudio, swaps the record
 * button for the player row. The play button either downloads the pending file or plays, pauses
 * and resumes one MediaPlayer, with a polling loop moving the seek bar in 100-unit steps.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Android.Media;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Net.Rtp;

namespace BRIMEVEL.AndroidApp.Student.Widgets
{
    public class BRIMEVEL_VoiceRecorder : Java.Lang.Object
    {
        private ImageView ivRecord, ivPlay;
        private LinearLayout llPlayer;
        private ImageView ivDelete, ivBadge;
        private Activity activity;
        private MediaRecorder mediaRecorder;
        /// <summary>
        /// True only between a successful TryStartRecording and the next StopRecording; IsRecording
        /// exposes it.
        /// </summary>
        private bool recordingStarted;
        /// <summary>
        /// Start of the current recording in whole seconds since the epoch, set only when recording
        /// actually started.
        /// </summary>
        private long recordingTime;
        private MediaPlayer mediaPlayer;
        private SeekBar seekBar;
        /// <summary>
        /// Set by Dispose; the seek-bar polling loop checks it to stop.
        /// </summary>
        private bool disposed;
        private ViewGroup view;
        /// <summary>
        /// Pending download source. Non-null means the play button downloads instead of playing. It
        /// is separate from the public DownloadUrl property.
        /// </summary>
        private string downloadUrl;
        private WebClient webClient;
        /// <summary>
        /// Makes the play button act as cancel while a download is running; the completion handler
        /// clears it.
        /// </summary>
        private bool isDownloading;
        private TextView tvDuration, tvCurrentStep;
        private ProgressBar progress;
        public bool IsRecording => recordingStarted;
        /// <summary>
        /// Called with a permission request code and must return true when the permission is
        /// granted. StartRecording invokes it on a thread-pool thread.
        /// </summary>
        public event Func<int, bool> RequestPermissionEvent;
        /// <summary>
        /// Set to true on any record-button tap; nothing in this class resets it.
        /// </summary>
        public bool IsNew;
        FileModel fileModel;
        /// <summary>
        /// Raised only when a new MediaPlayer is created and fileModel is set, so resuming after a
        /// pause does not raise it.
        /// </summary>
        public event Action<FileModel> OnFilePlayed;
        public event EventHandler OnBtnVoiceDescClicked;
        TextView textViewTime;
        ImageView imageViewMic;
        Java.Text.SimpleDateFormat timeFormatter;
        /// <summary>
        /// Seconds shown by the recording timer; incremented on the UI thread at the end of each
        /// fade-out.
        /// </summary>
        int timerRecordingSecond;
        /// <summary>
        /// Written on the UI thread and read by the timer's background loop, which exits on its
        /// next pass once this is true.
        /// </summary>
        bool timerRecordingCanceled;
        bool allowAddDesc;
        public BRIMEVEL_VoiceRecorder(Activity activity = null, bool allowAddDesc = false)
        {
            this.activity = activity;
            // Minutes and two-digit seconds; StartRecordingTimer switches the formatter to UTC
            // before use.
            timeFormatter = new Java.Text.SimpleDateFormat("m:ss", Java.Util.Locale.Default);
            this.allowAddDesc = allowAddDesc;
        }

        private void SeekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Programmatic updates from the polling loop have FromUser false, so they never cause
            // a seek. Progress is in units of 100, so progress 25 seeks to 2500 ms.
            if (e.FromUser)
            {
                mediaPlayer?.SeekTo(e.Progress * 100);
            }
        }

        private void IvPlay_Click(object sender, EventArgs e)
        {
            try
            {
                // A pending download takes priority: the tap starts or cancels it and never plays.
                // After a successful download, playing needs another tap.
                if (!string.IsNullOrEmpty(downloadUrl))
                {
                    if (isDownloading)
                    {
                        webClient?.CancelAsync();
                    }
                    else
                    {
                        ivPlay.SetImageResource(Resource.Drawable.ic_stop);

                        // Each download uses a new WebClient and writes straight to audioFilePath,
                        // which SetAudio already pointed at AudioDirectory.
                        webClient = new WebClient();
                        webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;

                        isDownloading = true;
                        progress.Visibility = ViewStates.Visible;
                        webClient.DownloadFileAsync(new System.Uri(downloadUrl), audioFilePath);
                    }

                    return;
                }

                if (!File.Exists(audioFilePath))
                {
                    Helpers.Utils.ShowAlert(activity, Application.Context.GetString(Resource.String.BRIMEVEL_FileNotFound));
                    return;
                }

                // The first play creates and prepares the player synchronously from the file, then
                // starts the seek loop.
                if (mediaPlayer == null)
                {
                    mediaPlayer = new MediaPlayer();
                    mediaPlayer.SetDataSource(audioFilePath);
                    mediaPlayer.Prepare();
                    mediaPlayer.Start();
                    StartSeekChange();

                    if (fileModel != null)
                        OnFilePlayed?.Invoke(fileModel);
                }
                else if (mediaPlayer.IsPlaying)
                {
                    // Pausing makes IsPlaying false, which ends the StartSeekChange loop and
                    // brings back the play icon.
                    mediaPlayer.Pause();
                }
                else
                {
                    // The seek is skipped when the position equals the duration; Start then
                    // resumes and a new seek loop begins.
                    if (mediaPlayer.CurrentPosition != mediaPlayer.Duration)
                        mediaPlayer.SeekTo(mediaPlayer.CurrentPosition);
                    mediaPlayer.Start();
                    StartSeekChange();
                }
            }
            catch (Exception ex)
            {
                // Failures here, including a Prepare on a bad file, are logged and not rethrown.
                ErrorManager.AddLog(ex);
            }
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Runs for success, error and cancellation alike; isDownloading is cleared last in
            // each case.
            progress.Visibility = ViewStates.Invisible;
            if (e.Cancelled || e.Error != null)
            {
                // downloadUrl is kept, so the next tap retries the download.
                ivPlay.SetImageResource(Resource.Drawable.ic_download);
            }
            else
            {
                ivPlay.SetImageResource(Resource.Drawable.ic_play);
                // Clearing downloadUrl turns the next tap into playback of the downloaded file.
                downloadUrl = null;
                tvDuration.Text = AudioPlayer.GetAudioLength(AudioPlayer.GetOGGDuration(audioFilePath));
            }
            isDownloading = false;
        }

        private void LlDelete_Click(object sender, EventArgs e)
        {
            // Returns the widget to an empty recorder: the player is released, the file is
            // deleted, the path and both URL fields are cleared, and the record button is shown
            // again.
            mediaPlayer?.Stop();
            mediaPlayer?.Dispose();
            mediaPlayer = null;
            seekBar.Progress = 0;
            FileManager.DeleteFile(audioFilePath);
            audioFilePath = null;
            downloadUrl = null;
            DownloadUrl = null;
            ivPlay.SetImageResource(Resource.Drawable.ic_play);
            ShowRecorder(true);
        }

        private void ShowRecorder(bool show)
        {
            // Exactly one of the record button and the player row is visible; Gone also removes
            // the other from the layout.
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

        private async void IvRecord_Click(object sender, EventArgs e)
        {
            IsNew = true;
            // Tag 0 means idle and 1 means recording; InitView sets 0.
            if ((int)ivRecord.Tag == 0)
            {
                await StartRecording();
                // StartRecording returns normally on a denied permission or a failure, so this
                // flag, not the await, decides whether the button switches to recording.
                if (recordingStarted)
                {
                    ivRecord.Tag = 1;
                    ivRecord.SetImageResource(Resource.Drawable.ic_stop_recorder_red);
                    StartRecordingTimer();
                }
            }
            else
            {
                // Hides the timer and mic at once; the background loop itself stops within about a
                // second.
                StopRecordingTimer();
                StopIfIsRecording();
            }
        }

        /// <summary>
        /// The UI resets only if StopRecording cleared the flag.
        /// </summary>
        public void StopIfIsRecording()
        {
            if (recordingStarted)
            {
                StopRecording();
                // StopRecording clears the flag on every path, so this branch follows each stop.
                // The duration is read from the file that was just written.
                if (!recordingStarted)
                {
                    ivRecord.Tag = 0;
                    ivRecord.SetImageResource(Resource.Drawable.ic_microphone_material);
                    tvDuration.Text = AudioPlayer.GetAudioLength(AudioPlayer.GetOGGDuration(audioFilePath));
                    ShowRecorder(false);
                }
            }
        }

        void StopRecordingTimer()
        {
            // The background loop sees this on its next pass, which comes within about one second.
            timerRecordingCanceled = true;
            textViewTime.Visibility = ViewStates.Gone;
            imageViewMic.Visibility = ViewStates.Gone;
        }

        void StartRecordingTimer()
        {
            timerRecordingCanceled = false;
            timerRecordingSecond = 0;
            // In UTC, a Date N seconds after the epoch formats as plain elapsed time with no local
            // offset. For example, 75 seconds gives 1:15.
            timeFormatter.TimeZone = Java.Util.TimeZone.GetTimeZone("UTC");
            textViewTime.Text = timeFormatter.Format(new Java.Util.Date(timerRecordingSecond * 1000));
            textViewTime.Visibility = ViewStates.Visible;
            imageViewMic.Visibility = ViewStates.Visible;

            // A fire-and-forget loop. Each second it queues a 500 ms fade-out on the UI thread.
            // The end of the fade-out increments the counter, updates the text and starts a 500 ms
            // fade-in, so the label blinks once per tick.
            Task.Run(() =>
            {
                while (true)
                {
                    if (timerRecordingCanceled)
                        break;

                    activity.RunOnUiThread(() =>
                    {
                        ValueAnimator animationForHide = ValueAnimator.OfFloat(1, 0);
                        animationForHide.SetDuration(500);
                        animationForHide.Update += (s, e) =>
                        {
                            textViewTime.Alpha = (float)e.Animation.AnimatedValue;
                            imageViewMic.Alpha = (float)e.Animation.AnimatedValue;
                        };
                        animationForHide.AnimationEnd += (s, e) =>
                        {
                            timerRecordingSecond++;
                            textViewTime.Text = timeFormatter.Format(new Java.Util.Date(timerRecordingSecond * 1000));

                            ValueAnimator animationForShow = ValueAnimator.OfFloat(0, 1);
                            animationForShow.SetDuration(500);
                            animationForShow.Update += (ss, ee) =>
                            {
                                textViewTime.Alpha = (float)ee.Animation.AnimatedValue;
                                imageViewMic.Alpha = (float)ee.Animation.AnimatedValue;
                            };
                            animationForShow.Start();
                        };
                        animationForHide.Start();
                    });
                    System.Threading.Thread.Sleep(1000);
                }
            });
        }

        public void InitView(ViewGroup view, FileModel fileModel = null)
        {
            // Existing children are removed first, so a second call replaces the old views instead
            // of stacking new ones.
            view.RemoveAllViews();
            this.view = view;
            // Kept for OnFilePlayed and for the badge tag set in BindListeners.
            this.fileModel = fileModel;

            view.AddView(LayoutInflater.From(view.Context).Inflate(Resource.Layout.widget_layout_brimevel_voice_recorder, null));
            ivRecord = view.FindViewById<ImageView>(Resource.Id.ivRecord);
            llPlayer = view.FindViewById<LinearLayout>(Resource.Id.llPlayer);
            ivDelete = view.FindViewById<ImageView>(Resource.Id.ivDelete);
            ivBadge = view.FindViewById<ImageView>(Resource.Id.ivBadge);
            ivPlay = view.FindViewById<ImageView>(Resource.Id.iv_play);
            seekBar = view.FindViewById<SeekBar>(Resource.Id.seekbar);
            tvDuration = view.FindViewById<TextView>(Resource.Id.tv_duration);
            tvCurrentStep = view.FindViewById<TextView>(Resource.Id.tv_current_step);
            progress = view.FindViewById<ProgressBar>(Resource.Id.p_progress);
            textViewTime = view.FindViewById<TextView>(Resource.Id.textView_time);
            imageViewMic = view.FindViewById<ImageView>(Resource.Id.imageView_mic);
            // Starts in the idle record state that IvRecord_Click expects.
            ivRecord.Tag = 0;
            BindListeners();
            ShowRecorder(true);
        }

        void BindListeners()
        {
            // The badge is shown only with allowAddDesc. Its Tag wraps fileModel, so description
            // handlers can reach the file through the sender.
            if (allowAddDesc)
            {
                ivBadge.Visibility = ViewStates.Visible;
                ivBadge.Tag = new JavaModelForTag() { CSharpObject = fileModel };
                ivBadge.Click += LlDesc_Click;

                // A 512 ms fade repeated forever in reverse makes the badge blink continuously.
                AlphaAnimation animation1 = new AlphaAnimation(1, 0);
                animation1.Duration = 512;
                animation1.RepeatCount = Android.Views.Animations.Animation.Infinite;
                animation1.RepeatMode = RepeatMode.Reverse;
                ivBadge.StartAnimation(animation1);
            }
            else
            {
                // Invisible, unlike Gone, keeps the badge's space in the layout.
                ivBadge.Visibility = ViewStates.Invisible;
            }

            // The views come fresh from InitView, so these handlers are attached once per inflated
            // layout.
            ivRecord.Click += IvRecord_Click;
            ivDelete.Click += LlDelete_Click;
            ivPlay.Click += IvPlay_Click;
            seekBar.ProgressChanged += SeekBar_ProgressChanged;
        }

        private void LlDesc_Click(object sender, EventArgs e)
        {
            // Forwards the event with the badge as sender, whose Tag carries fileModel.
            OnBtnVoiceDescClicked(sender, e);
        }

        private async void StartSeekChange()
        {
            // Max is the length divided by 100, the same scale the loop applies to
            // CurrentPosition. For example, a length of 12345 gives Max 123.
            seekBar.Max = (int)(AudioPlayer.GetOGGDuration(audioFilePath) / 100);
            ivPlay.SetImageResource(Resource.Drawable.ic_stop);
            tvCurrentStep.Text = AudioPlayer.GetAudioLength(mediaPlayer?.CurrentPosition ?? 0);
            // Polls every 100 ms on the thread pool and posts progress to the UI thread. It ends
            // when the player is null or not playing, or when the widget is disposed.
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
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            });
            // Resumes on the calling context after the loop ends, so a pause, completion or delete
            // brings the play icon back.
            ivPlay.SetImageResource(Resource.Drawable.ic_play);
        }

        private async Task StartRecording()
        {
            try
            {
                // Running the permission handler on the thread pool means a handler that blocks
                // until the user answers does not freeze the UI thread.
                var isPermissionGranted = await Task.Run(() =>
                {
                    try
                    {
                        // If no handler is attached, the call throws inside this try and counts as
                        // a denial.
                        if (!RequestPermissionEvent(ReadExternalStoragePermission.REQUEST_RECORD_AUDIO))
                        {
                            Helpers.Utils.ToastShow(activity, Application.Context.GetString(Resource.String.BRIMEVEL_AllowMicAccess));
                            return false;
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                        return false;
                    }
                });

                if (!isPermissionGranted)
                    return;

                // AudioDirectory stays null until its setter has run, so callers assign it before
                // recording.
                FileManager.CreateDirectory(AudioDirectory);
                // Each recording gets a new file named after the current DateTime tick count.
                audioFilePath = new StringBuilder(AudioDirectory).Append("/").Append(DateTime.Now.Ticks).Append(".ogg").ToString();

                mediaRecorder = MyMediaRecorder.GetInstance(activity);
                mediaRecorder.SetAudioSource(AudioSource.Mic);
                mediaRecorder.SetOutputFile(audioFilePath);
                mediaRecorder.SetOutputFormat(OutputFormat.AacAdts);
                mediaRecorder.SetAudioEncoder(AudioEncoder.Aac);

                // recordingTime is set only on success. On failure the user gets an alert and the
                // flag stays false, so IvRecord_Click keeps the idle state.
                recordingStarted = TryStartRecording();
                if (recordingStarted)
                    recordingTime = Java.Lang.JavaSystem.CurrentTimeMillis() / 1000;
                else
                    Helpers.Utils.ShowAlert(activity, Application.Context.GetString(Resource.String.BRIMEVEL_RecordingError));
            }
            catch (Java.Lang.Exception ex)
            {
                // Both exception kinds end the same way: alert and log, with recordingStarted left
                // unset.
                Helpers.Utils.ShowAlert(activity, Application.Context.GetString(Resource.String.BRIMEVEL_RecordingError));
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                Helpers.Utils.ShowAlert(activity, Application.Context.GetString(Resource.String.BRIMEVEL_RecordingError));
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Runs on the thread that resumed StartRecording, which is the UI thread when recording
        /// starts from a tap. Each retry sleeps that thread for one second, at most twice before
        /// returning false.
        /// </summary>
        bool TryStartRecording()
        {
            Func<bool> prepare = () =>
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

            // First try to prepare.
            if (!prepare())
            {
                // Wait one second and try again
                System.Threading.Thread.Sleep(1000);
                if (!prepare())
                    return false;
            }

            Func<bool> start = () =>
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

            // First try to start.
            if (!start())
            {
                // Wait one second and try again
                System.Threading.Thread.Sleep(1000);
                if (!start())
                    return false;
            }

            return true;
        }

        public string AudioDirectory
        {
            get => audioDirectory;
            // Any assignment, whatever its value, sets the directory to the GetExternalFilesDir
            // path plus a trailing slash. Reading before the first assignment returns null.
            set => audioDirectory = $"{Application.Context.GetExternalFilesDir(string.Empty).Path}".ToString() + "/";
        }

        /// <summary>
        /// Path of the current recording or downloaded file; null after delete.
        /// </summary>
        public string AudioFilePath => audioFilePath;

        /// <summary>
        /// Last URL passed to SetAudio and cleared by delete. It is separate from the private
        /// downloadUrl that drives downloading.
        /// </summary>
        public string DownloadUrl { get; set; }

        private string audioDirectory;
        private string audioFilePath;
        private bool hidden;
        public bool Hidden
        {
            get => hidden;
            // Setting true collapses the whole container; setting false only stores the flag.
            // Needs InitView first.
            set
            {
                hidden = value;
                if (hidden)
                {
                    view.Visibility = ViewStates.Gone;
                }
            }
        }

        private bool readOnly;
        public bool ReadOnly
        {
            get => readOnly;
            // Setting true removes the delete and record buttons so only playback remains; setting
            // false stores the flag without bringing them back.
            set
            {
                readOnly = value;
                if (readOnly)
                {
                    ivDelete.Visibility = ViewStates.Gone;
                    ivRecord.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// With a null or empty URL it only shows the recorder, keeping any existing path and
        /// player. Otherwise it shows the player, either loaded from a cached copy or set to
        /// download.
        /// </summary>
        public void SetAudio(string url)
        {
            try
            {
                DownloadUrl = url;
                if (string.IsNullOrEmpty(url))
                {
                    ShowRecorder(true);
                }
                else
                {
                    // The local name is the URL's last segment, so a URL ending in /a/123.ogg maps
                    // to AudioDirectory plus 123.ogg, and the same URL reuses the same file.
                    string fileName = Path.GetFileName(url);
                    string filePath = Path.Combine(AudioDirectory, fileName);
                    audioFilePath = filePath;
                    if (FileManager.Exists(filePath))
                    {
                        // Any previous player is released, so the next tap creates one from this
                        // file.
                        mediaPlayer?.Stop();
                        mediaPlayer?.Dispose();
                        mediaPlayer = null;
                        seekBar.Progress = 0;
                        tvCurrentStep.Text = "0:00";
                        downloadUrl = null;
                        ivPlay.SetImageResource(Resource.Drawable.ic_play);
                        tvDuration.Text = AudioPlayer.GetAudioLength(AudioPlayer.GetOGGDuration(audioFilePath));
                    }
                    else
                    {
                        // The download itself happens on the next play tap, not here.
                        FileManager.CreateDirectory(Path.GetDirectoryName(filePath));
                        downloadUrl = url;
                        ivPlay.SetImageResource(Resource.Drawable.ic_download);
                    }
                    ShowRecorder(false);
                }
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Errors are swallowed. The recorder is released and the flag cleared even if Stop throws.
        /// </summary>
        void StopRecording()
        {
            try
            {
                mediaRecorder?.Stop();
            }
            catch { }
            try
            {
                mediaRecorder?.Release();
            }
            catch { }
            // A released MediaRecorder cannot be reused, so the reference is dropped and
            // StartRecording fetches a recorder again.
            mediaRecorder = null;
            recordingStarted = false;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Setting both flags first lets the seek and timer loops exit on their next check.
                disposed = true;
                timerRecordingCanceled = true;
                StopIfIsRecording();
                mediaPlayer?.Stop();
                mediaPlayer?.Dispose();
                mediaPlayer = null;

                // If InitView never ran, view is null; the exception is logged here and
                // base.Dispose still runs.
                for (var i = 0; i < view.ChildCount; i++)
                {
                    view.GetChildAt(i)?.Dispose();
                }
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            base.Dispose(disposing);
        }
    }
}
