/*
 * Gives each kind of chat message a Play action. A voice message plays through one player held
 * statically on ChatRoomAdapter and tagged with the chat ID. Its stop point is saved on the
 * message's Audio model, so the next Play resumes from there. Picture, video and document messages
 * do nothing until the adapter reports the file as downloaded. OpenFile then gives the local path
 * to another app through a FileProvider Uri.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Views;
using Android.SweetAlerts;
using AndroidX.Core.Content;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models.ChatRoom;
using ChatAudioPlayer = BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.AudioPlayer;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.Chat
{
    /// <summary>
    /// A text or voice message. Play starts the message's voice in the adapter's shared player,
    /// from where it last stopped, or pauses it when it is the one playing.
    /// </summary>
    public class ChatRoomAudioViewHolder : ChatBaseViewholder
    {
        public ChatRoomAudioViewHolder(ChatRoomAdapter adapter, View itemView) : base(adapter, itemView)
        {
        }

        /// <summary>
        /// The length of the message's own file when it is on the device (a voice being sent),
        /// otherwise 0.
        /// </summary>
        public long GetOGGDuration(ChatRoomModel chat)
        {
            // A missing path or absent file gives 0 instead of measuring anything; otherwise the
            // path overload is used.
            if (string.IsNullOrEmpty(chat.AttachedFile) || !File.Exists(chat.AttachedFile))
                return 0;
            return GetOGGDuration(chat.AttachedFile);
        }

        public bool IsPlaying(ChatRoomModel chat)
        {
            // All three checks must hold. A paused player for this same message yields false, so
            // Play resumes it instead of pausing again.
            return ChatRoomAdapter.audioPlayer != null && ChatRoomAdapter.audioPlayer.ChatId == chat.ID && ChatRoomAdapter.audioPlayer.IsPlaying;
        }

        public override void Play()
        {
            try
            {
                var chat = (ChatRoomModel)ItemView.Tag;
                // The position is used only to redraw this row when pausing; it is -1 if the
                // message is no longer in the list.
                var position = Adapter.chats.IndexOf(chat);

                if (IsPlaying(chat))
                {
                    // The position is saved before Pause so that a later Play can seek back to it.
                    chat.Audio.AudioCurrentPosition = ChatRoomAdapter.audioPlayer.MediaPlayer.CurrentPosition;
                    chat.Audio.IsPaused = true;
                    ChatRoomAdapter.audioPlayer.Pause();
                    NotifyItemChanged(position);
                    return;
                }

                // Another message's voice stops, keeping where it was.
                if (ChatRoomAdapter.audioPlayer != null)
                {
                    // When the shared player is this message's own paused player, this block also
                    // runs and re-saves its position, so the new player below resumes at the same
                    // point.
                    var playing = Adapter.chats.Find(x => x.ID == ChatRoomAdapter.audioPlayer.ChatId);
                    if (playing != null && ChatRoomAdapter.audioPlayer.MediaPlayer != null)
                    {
                        playing.Audio.AudioCurrentPosition = ChatRoomAdapter.audioPlayer.MediaPlayer.CurrentPosition;
                        playing.Audio.IsPaused = true;
                    }
                    // The old player is disposed before a new one is created, so at most one voice
                    // plays at a time.
                    ChatRoomAdapter.audioPlayer.Dispose();
                }

                var player = new MediaPlayer();
                player.SetDataSource(Adapter.GetFilePath(chat));
                // Prepare runs synchronously and must finish before SeekTo and Start. A bad source
                // throws here and is logged by the catch blocks.
                player.Prepare();
                player.SeekTo(chat.Audio.AudioCurrentPosition);
                // At the end, the position goes back to 0 so the next Play starts from the
                // beginning. The handler disposes whichever player is shared when it fires.
                player.Completion += (s, e) =>
                {
                    chat.Audio.AudioCurrentPosition = 0;
                    chat.Audio.IsPaused = false;
                    ChatRoomAdapter.audioPlayer?.Dispose();
                    NotifyDataSetChanged();
                };
                ChatRoomAdapter.audioPlayer = new ChatAudioPlayer { ChatId = chat.ID, MediaPlayer = player };
                player.Start();
                chat.Audio.IsPaused = false;
                // Every row is redrawn, because the previously playing row has changed as well.
                NotifyDataSetChanged();
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
    }

    /// <summary>
    /// An image or video message. Play opens the downloaded picture or video in an app that shows
    /// it.
    /// </summary>
    public class ChatRoomImageViewHolder : ChatBaseViewholder
    {
        public ChatRoomImageViewHolder(ChatRoomAdapter adapter, View itemView) : base(adapter, itemView)
        {
        }

        public long GetVideoDuration(string localFile)
        {
            return GetOGGDuration(localFile);
        }

        public override void Play()
        {
            var chat = (ChatRoomModel)ItemView.Tag;
            // Until the file is stored locally, tapping does nothing.
            if (!Adapter.CheckIsDownloaded(chat))
                return;

            var path = Adapter.GetFilePath(chat);
            // ChatType is cast straight to FileManager.FileTypes, so their numeric values must
            // line up.
            OpenFile(ItemView.Context, path, (FileManager.FileTypes)chat.ChatType);
        }

        /// <summary>
        /// Hands a downloaded file to the app the user picks for its type.
        /// </summary>
        internal static void OpenFile(Context context, string path, FileManager.FileTypes fileType)
        {
            try
            {
                // The authority, the package name plus ".provider", must match the declared
                // provider. The content Uri and the read grant let the other app read this file.
                var uri = FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", new Java.IO.File(path));
                var intent = new Intent(Intent.ActionView);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                intent.SetDataAndType(uri, FileManager.GetMimeType((byte)fileType));
                context.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                // This alert appears when no installed app handles the MIME type; any other
                // failure shows its message as a toast.
                Utils.ShowAlert(context, context.GetString(Resource.String.no_app_found_for_this_url), InteractiveAlertStyle.Error);
            }
            catch (Java.Lang.Exception exp)
            {
                Utils.ToastShow(context, exp.Message, true);
            }
            catch (Exception exp)
            {
                Utils.ToastShow(context, exp.Message, true);
            }
        }
    }

    /// <summary>
    /// A document message. Play opens the downloaded document in an app that shows it.
    /// </summary>
    public class ChatRoomFileViewHolder : ChatBaseViewholder
    {
        public ChatRoomFileViewHolder(ChatRoomAdapter adapter, View itemView) : base(adapter, itemView)
        {
        }

        public override void Play()
        {
            var chat = (ChatRoomModel)ItemView.Tag;
            if (!Adapter.CheckIsDownloaded(chat))
                return;

            var path = Adapter.GetFilePath(chat);
            // The type comes from the file's name, not from the chat type.
            ChatRoomImageViewHolder.OpenFile(ItemView.Context, path, FileManager.GetFileTypeByName(path));
        }
    }
}
