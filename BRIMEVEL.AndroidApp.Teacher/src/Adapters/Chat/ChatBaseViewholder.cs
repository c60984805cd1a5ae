/*
 * A shared base view holder for chat room rows that looks up the common row views, themes the
 * progress views with the adapter's accent colour and wires the seek bar, the download button and
 * the main image to the row's ChatRoomModel. The download button starts one of three flows: it
 * stops a running transfer, plays an attachment that is already on disk, or starts a transfer. A
 * message with a server ID downloads its attachment, and a message known only locally validates
 * its file with the server, uploads it and sends it. Progress lives on the ChatRoomModel
 * (Downloading, AllBytes, RecivedBytes), and rows are redrawn through the adapter with short
 * payload strings. Adapter notifications are posted through the adapter's handler, so background
 * callbacks can request redraws.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Models.ChatRoom;
using BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using Refractored.Controls;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.Chat
{
    /// <summary>
    /// Subclasses override Play to give playback behaviour; views that only some row layouts
    /// contain, such as the seek bar and main image, are null-checked before use.
    /// </summary>
    public class ChatBaseViewholder : RecyclerView.ViewHolder
    {
        #region Variables

        internal WelnenexTextView tvTitle;
        internal WelnenexTextView tvUser;
        internal CircleImageView ivUser;
        internal TextView tvDate, tvTime, tvAudioLength;
        internal ImageView ivMain, ivStatus;
        internal LinearLayout llVoice, llChat;
        /// <summary>
        /// The owning adapter, which supplies the chat list, file paths, the accent colour, the
        /// handler used for notifications and the hosting activity.
        /// </summary>
        internal ChatRoomAdapter Adapter;
        internal CardView cardChat;
        internal ImageView ivDownload;
        internal ProgressBar progress;
        internal ProgressBar valProgress;
        internal SeekBar seekBar;

        #endregion

        #region Constructor

        public ChatBaseViewholder(ChatRoomAdapter adapter, View itemView) : base(itemView)
        {
            Adapter = adapter;
            tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tv_title);
            tvDate = itemView.FindViewById<TextView>(Resource.Id.tv_date);
            tvTime = itemView.FindViewById<TextView>(Resource.Id.tv_time);
            ivStatus = itemView.FindViewById<ImageView>(Resource.Id.iv_status);
            ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.iv_user);
            tvUser = itemView.FindViewById<WelnenexTextView>(Resource.Id.tv_user);
            llVoice = itemView.FindViewById<LinearLayout>(Resource.Id.ll_voice);
            cardChat = itemView.FindViewById<CardView>(Resource.Id.cardChat);
            llChat = itemView.FindViewById<LinearLayout>(Resource.Id.llChat);
            progress = itemView.FindViewById<ProgressBar>(Resource.Id.progress);
            valProgress = itemView.FindViewById<ProgressBar>(Resource.Id.val_progress);
            ivDownload = itemView.FindViewById<ImageView>(Resource.Id.iv_download);

            tvAudioLength = itemView.FindViewById<TextView>(Resource.Id.tv_audio_length);
            ivMain = itemView.FindViewById<ImageView>(Resource.Id.iv_main);
            seekBar = itemView.FindViewById<SeekBar>(Resource.Id.seek_bar);
            // Each seek bar step stands for 100 ms, so progress 25 becomes position 2500 on both
            // the model and the player.
            if (seekBar != null)
            {
                seekBar.ProgressChanged += (s, e) =>
                {
                    if (e.FromUser)
                    {
                        // This relies on the bar's Tag holding the ChatRoomModel of the row being
                        // shown.
                        var model = seekBar.Tag as ChatRoomModel;
                        if (model.Audio != null)
                            model.Audio.AudioCurrentPosition = e.Progress * 100;

                        // The shared static player is moved only when it is playing this row's
                        // chat; otherwise only the stored position changes and is used later.
                        if (ChatRoomAdapter.audioPlayer?.MediaPlayer != null && ChatRoomAdapter.audioPlayer.ChatId == model.ID)
                            ChatRoomAdapter.audioPlayer.MediaPlayer.SeekTo(e.Progress * 100);
                    }
                };
            }

            ivDownload.Click += IvDownload_Click;

            // IndeterminateTintList exists only from API 21, so older devices tint the
            // indeterminate drawables with a colour filter instead.
            if ((int)Build.VERSION.SdkInt < 21)
            {
                progress.IndeterminateDrawable.SetColorFilter(Adapter.ChatRoomAccentColor, PorterDuff.Mode.SrcIn);
                seekBar?.IndeterminateDrawable.SetColorFilter(Adapter.ChatRoomAccentColor, PorterDuff.Mode.SrcIn);
            }
            else
            {
                progress.IndeterminateTintList = ColorStateList.ValueOf(Adapter.ChatRoomAccentColor);
                if (seekBar != null)
                    seekBar.IndeterminateTintList = ColorStateList.ValueOf(Adapter.ChatRoomAccentColor);
            }

            (itemView.Context as AppCompatActivity).RegisterForContextMenu(cardChat);
            if (ivMain != null)
            {
                (itemView.Context as AppCompatActivity).RegisterForContextMenu(ivMain);
                ivMain.Click += IvMain_Click;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Handles the download/upload button. A running transfer is stopped by clearing
        /// Downloading, which the progress handlers notice and then cancel. A downloaded file is
        /// played, a message with a server ID (ID &gt; 0) is downloaded, and any other message is
        /// treated as a local pending upload.
        /// </summary>
        void IvDownload_Click(object sender, EventArgs e)
        {
            try
            {
                var chat = (ChatRoomModel)ItemView.Tag;
                // The position is read once at click time and reused by every later progress and
                // completion notification for this transfer.
                var position = Adapter.chats.IndexOf(chat);

                if (chat.Downloading)
                {
                    chat.Downloading = false;
                    NotifyDataSetChanged();
                    return;
                }

                bool isDownloaded = Adapter.CheckIsDownloaded(chat);

                if (isDownloaded)
                {
                    Play();
                }
                else
                {
                    if (chat.ID > 0)
                    {
                        try
                        {
                            // The download is started later on a background task, so the client
                            // is disposed by the completion handler, which also records the
                            // result.
                            var client = new WebClient();
                            var path = Adapter.GetFilePath(chat);

                            // AllBytes holds the expected total so the row can show RecivedBytes
                            // against it while the download runs.
                            chat.AllBytes = Adapter.GetFileSize(chat);

                            client.DownloadProgressChanged += (s, ev) =>
                            {
                                // Each progress event checks the flag and the static Disposed
                                // state, so clearing Downloading or disposing the adapter ends the
                                // download at its next progress report.
                                if (!chat.Downloading || ChatRoomAdapter.Disposed)
                                {
                                    client.CancelAsync();
                                    return;
                                }

                                chat.RecivedBytes = ev.BytesReceived;
                                // The "u_p" payload asks for a partial progress redraw rather than
                                // a full rebind.
                                Adapter.Context.RunOnUiThread(() => { Adapter.NotifyItemChanged(position, "u_p"); });
                            };
                            client.DownloadFileCompleted += (s, ev) =>
                            {
                                try
                                {
                                    // Only a download that finished without error or cancellation
                                    // is recorded in the local database with its path; any other
                                    // outcome removes the partial file.
                                    if (ev.Error == null && !ev.Cancelled)
                                    {
                                        var db = new ChatLocalDB();
                                        db.InsertLocalDB(chat, path);
                                    }
                                    else
                                    {
                                        FileManager.DeleteFile(path);
                                    }

                                    chat.Downloading = false;
                                    NotifyItemChanged(position);
                                }
                                catch (Exception exception)
                                {
                                    ErrorManager.AddLog(exception, "DownloadFileCompleted VoiceChat");
                                }

                                client.Dispose();
                            };

                            // Downloading is set to true before the download starts, because the
                            // progress handler cancels whenever the flag is false.
                            async Task RunAsync()
                            {
                                await Task.Delay(110);
                                chat.Downloading = true;
                                NotifyItemChanged(position, "begin_upload");

                                await Task.Delay(110);
                                client.DownloadFileAsync(new Uri(chat.AttachedFile), path);
                            }

                            Task.Run(() => RunAsync());
                        }
                        catch (Exception exception)
                        {
                            ErrorManager.AddLog(exception, "Download VoiceChat");
                        }
                    }
                    else
                    {
                        try
                        {
                            // A LocalId of 0 means there is no local record to upload, so the
                            // click does nothing.
                            if (chat.LocalId == 0) return;

                            var db = new ChatLocalDB();
                            var localModel = db.AttachedFile(chat.LocalId);
                            if (string.IsNullOrEmpty(localModel?.AttachedFile)) return;

                            // The total for the progress display is the local file's size in
                            // bytes.
                            chat.AllBytes = new FileInfo(localModel.AttachedFile).Length;

                            UploadInfoModel ftp = null;

                            var uploadProgress = new UploadProgressEvents(new());
                            // Mirrors the download handler: a cleared flag or a disposed adapter
                            // cancels the upload, and otherwise the sent byte count is stored and
                            // the row gets a "u_p" redraw.
                            uploadProgress.ProgressChanged += (s, recivedBytes) =>
                            {
                                if (!chat.Downloading || ChatRoomAdapter.Disposed)
                                {
                                    uploadProgress.Cancel();
                                    return;
                                }

                                chat.RecivedBytes = recivedBytes;
                                Adapter.Context.RunOnUiThread(() => { Adapter.NotifyItemChanged(position, "u_p"); });
                            };

                            // Runs the upload in order: mark the row busy, validate with the
                            // server, create a thumbnail if needed, upload, and then send the chat
                            // message.
                            async void RunAsync()
                            {
                                await Task.Delay(110);
                                chat.Downloading = true;
                                NotifyItemChanged(position, "begin_upload");

                                long length;
                                // For voice (Ogg) messages the fileSize sent to the server is the
                                // duration in milliseconds from GetOGGDuration, for example 4200
                                // for a 4.2 s clip; other types send the byte count.
                                if (chat.ChatType == (int)MessageTypes.Ogg)
                                    length = GetOGGDuration(localModel.AttachedFile);
                                else
                                    length = chat.AllBytes;

                                var url = "Api/Teacher/ValidateUploadChat/?" + $"fileName={Path.GetFileName(localModel.AttachedFile)}&fileSize={length}&isVoice={chat.IsVoice}";

                                var result = await HttpClientHelper.RequestWebApiAsync(ItemView.Context, url, RequestTypes.GetData);
                                // When validation fails, the legacy validation endpoint is tried;
                                // the upload is abandoned only if that fails too.
                                if (!result.Success)
                                {
                                    url = string.Format(AppConstant.ValidateChatUploadOld, Path.GetFileName(localModel.AttachedFile), length);
                                    result = await HttpClientHelper.RequestWebApiAsync(ItemView.Context, url, RequestTypes.GetData);

                                    if (!result.Success)
                                    {
                                        chat.Downloading = false;
                                        NotifyItemChanged(position, "cancel_upload");
                                        return;
                                    }
                                }

                                // A null deserialization result becomes a fresh UploadInfoModel,
                                // which then goes through the same Success check as a real
                                // response.
                                ftp = JsonConvert.DeserializeObject<UploadInfoModel>(result.Content) ?? new();

                                if (!ftp.Success)
                                {
                                    chat.Downloading = false;
                                    NotifyItemChanged(position, "cancel_upload");

                                    // The server can ask for the pending local message to be
                                    // removed; either way the user sees the server's message in an
                                    // info alert.
                                    if (ftp.DeleteLocalChat)
                                        Adapter.Context?.RemoveChat(chat);

                                    Utils.ShowAlert(ItemView.Context, ftp.Message, InteractiveAlertStyle.Info);
                                    return;
                                }

                                // Image and video messages get a thumbnail from the local file
                                // before the upload begins.
                                if (chat.ChatType == (int)MessageTypes.Image || chat.ChatType == (int)MessageTypes.Video)
                                    chat.Thumbnail = await Utils.GetThumbnailByteArray(ItemView.Context, localModel.AttachedFile);

                                var Model = new UploadFileApiModel
                                {
                                    LocalFilePath = localModel.AttachedFile,
                                    Progress = uploadProgress,
                                    ServerFilePath = ftp.Path
                                };

                                // The continuation runs after UploadAsync completes, so awaiting
                                // the task only unwraps its result; the progress fields are reset
                                // whether the upload succeeded or not.
                                HttpClientHelper.UploadAsync(ItemView.Context, Model, true).ContinueWith(async task =>
                                {
                                    var result = await task;
                                    try
                                    {
                                        chat.Downloading = false;
                                        chat.Percent = 0;
                                        chat.RecivedBytes = 0;

                                        // Success needs both a successful transport result and a
                                        // response body that deserializes to true.
                                        if (result.Success && JsonConvert.DeserializeObject<bool>(result.Content))
                                        {
                                            chat.Sending = true;
                                            NotifyItemChanged(position, "end_upload");

                                            try
                                            {
                                                // Only the file name changes and the local directory
                                                // stays: a local "/dir/a.ogg" with a server path
                                                // ending in "b1.ogg" becomes "/dir/b1.ogg".
                                                var path = localModel.AttachedFile.Replace(Path.GetFileName(localModel.AttachedFile), Path.GetFileName(ftp.Path));
                                                chat.AttachedFile = path;
                                            }
                                            catch (Exception e)
                                            {
                                                ErrorManager.AddLog(e, "");
                                            }

                                            // After the file is on the server, the activity sends
                                            // the chat message that refers to the uploaded file
                                            // name and server path.
                                            Adapter.Context.SendMessage(chat.Text, Path.GetFileName(ftp.Path), chat.LocalId, ftp.Path, chat.IsVoice);
                                        }
                                        else
                                        {
                                            NotifyItemChanged(position, "cancel_upload");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorManager.AddLog(ex, "Upload ImageChat");
                                    }
                                });
                            }

                            // The upload flow starts on the main thread 110 ms after the click.
                            new Handler(Looper.MainLooper).PostDelayed(RunAsync, 110);
                        }
                        catch (Exception ex)
                        {
                            ErrorManager.AddLog(ex, "Upload VoiceChat");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, "IvDownload_Click VoiceChat");
            }
        }

        /// <summary>
        /// The base class does nothing here; a click on the main image, or the download button when
        /// the file is already on disk, calls this method.
        /// </summary>
        public virtual void Play()
        {
        }

        /// <summary>
        /// Posts through the adapter's handler so that callers on background threads, such as
        /// WebClient callbacks and Task.Run work, can request redraws. A null payload rebinds the
        /// whole item, while a payload such as "u_p" or "end_upload" asks for a partial update.
        /// </summary>
        protected void NotifyItemChanged(int position, string payLoad = null)
        {
            Adapter.handler.Post(() =>
            {
                if (payLoad == null)
                    Adapter.NotifyItemChanged(position);
                else
                    Adapter.NotifyItemChanged(position, payLoad);
            });
        }

        /// <summary>
        /// Returns the media duration in milliseconds as read from the file's metadata. Any
        /// failure, including a missing file or metadata that cannot be parsed, returns 0.
        /// </summary>
        internal long GetOGGDuration(string localFile)
        {
            try
            {
                using var retriever = new MediaMetadataRetriever();
                retriever.SetDataSource(localFile);
                var duration = retriever.ExtractMetadata(MetadataKey.Duration);
                retriever.Release();
                return long.Parse(duration);
            }
            catch { return 0; }
        }

        /// <summary>
        /// Posted like NotifyItemChanged, and it rebinds every row; the cancel branch of the
        /// download button uses it.
        /// </summary>
        protected void NotifyDataSetChanged()
        {
            Adapter.handler.Post(() => { Adapter.NotifyDataSetChanged(); });
        }

        /// <summary>
        /// A tap on the main image plays the attachment, just as the download button does when the
        /// file is already downloaded.
        /// </summary>
        void IvMain_Click(object sender, EventArgs e)
        {
            Play();
        }

        #endregion
    }
}
