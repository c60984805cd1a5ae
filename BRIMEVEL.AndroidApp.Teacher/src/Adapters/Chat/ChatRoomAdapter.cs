/*
 * Shows a chat conversation in a RecyclerView, picking an audio, image or file row layout from
 * each message's ChatType and filling it from a shared list of ChatRoomModel objects. A full bind
 * goes through one Bind overload per holder type, which sets the shared date header, sender and
 * status styling and then hands off to a per-type helper for the media state. Partial binds driven
 * by string payloads only update the progress, seek bar and size text of a row already on screen.
 * Local attachment paths come from the chat database or from fixed folders under the app's
 * external files directory, and one static audio player and folder override are shared by all
 * adapter instances until Dispose clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Models.ChatRoom;
using BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters.Chat
{
    public class ChatRoomAdapter : RecyclerView.Adapter, System.IDisposable
    {
        /// <summary>
        /// The owning screen, used as the Glide request context; the constructor also uses it to
        /// inflate rows and to resolve the colours.
        /// </summary>
        public ChatRoomActivity Context;

        /// <summary>
        /// The backing list that positions index into; ItemCount, GetItemViewType and every Bind
        /// read it directly, so it must change together with the adapter's notify calls.
        /// </summary>
        public List<ChatRoomModel> chats;

        public LayoutInflater inflater;

        /// <summary>
        /// Outgoing bubble colour from the chatbubble resource; outgoing rows use it as the card
        /// background, while incoming rows use it as the time and length text colour on a white
        /// card.
        /// </summary>
        public Color outgoingBG;

        /// <summary>
        /// When true, incoming rows show the sender's name and picture looked up in Contacts.
        /// </summary>
        public bool IsGroup;

        public List<ContactModel> Contacts;

        /// <summary>
        /// Static folder override shared by all instances; while it is null or empty each of the
        /// four folder properties builds its own path, otherwise all four return this value.
        /// </summary>
        public static string audioFilesDir;

        public Color ChatRoomAccentColor;

        /// <summary>
        /// Bound to the main thread's looper, so work posted through it runs on the UI thread.
        /// </summary>
        public Handler handler;

        /// <summary>
        /// Local id of a row whose download button is clicked by code the next time that row is
        /// bound; 0 means no row is waiting.
        /// </summary>
        public long UploadLocalId;

        /// <summary>
        /// One player shared by all adapter instances; SetVoiceChatNeeds moves its ChatId to the
        /// row it finds playing.
        /// </summary>
        public static Screens.ChatRoom.AudioPlayer audioPlayer;

        /// <summary>
        /// Static flag set by Dispose and cleared again by the constructor, so it reflects the most
        /// recent adapter instance.
        /// </summary>
        public static bool Disposed;

        public void Dispose()
        {
            try
            {
                Disposed = true;
                audioPlayer?.Dispose();
                audioPlayer = null;
                audioFilesDir = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Video folder, "&lt;external files dir&gt;/chat/video" when no override is set; the path
        /// is built anew on each read and is not created here.
        /// </summary>
        public static string VideoFilesDir
        {
            get
            {
                if (string.IsNullOrEmpty(audioFilesDir))
                {
                    var path = new System.Text.StringBuilder(Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path)
                        .Append("/chat/video")
                        .ToString();
                    return path;
                }
                return audioFilesDir;
            }
        }

        /// <summary>
        /// Image folder, built the same way with "/chat/image" as the suffix.
        /// </summary>
        public static string ImageFilesDir
        {
            get
            {
                if (string.IsNullOrEmpty(audioFilesDir))
                {
                    var path = new System.Text.StringBuilder(Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path)
                        .Append("/chat/image")
                        .ToString();
                    return path;
                }
                return audioFilesDir;
            }
        }

        /// <summary>
        /// Folder for other attachments, with "/chat/file" as the suffix.
        /// </summary>
        public static string FilesDir
        {
            get
            {
                if (string.IsNullOrEmpty(audioFilesDir))
                {
                    var path = new System.Text.StringBuilder(Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path)
                        .Append("/chat/file")
                        .ToString();
                    return path;
                }
                return audioFilesDir;
            }
        }

        /// <summary>
        /// Voice message folder, with "/chat/audio" as the suffix.
        /// </summary>
        public static string AudioFilesDir
        {
            get
            {
                if (string.IsNullOrEmpty(audioFilesDir))
                {
                    var path = new System.Text.StringBuilder(Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path)
                        .Append("/chat/audio")
                        .ToString();
                    return path;
                }
                return audioFilesDir;
            }
        }

        /// <summary>
        /// The message's ChatType is used directly as the view type, so OnCreateViewHolder receives
        /// the same number.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return chats[position].ChatType;
        }

        /// <summary>
        /// The list and contacts are kept by reference, not copied, so later changes to them show
        /// up on the next bind.
        /// </summary>
        public ChatRoomAdapter(ChatRoomActivity context, List<ChatRoomModel> chats, bool isGroup, List<ContactModel> contacts)
        {
            // Resetting the static flag lets a new adapter run after an earlier one was disposed.
            Disposed = false;
            this.Context = context;
            this.chats = chats;
            inflater = LayoutInflater.From(context);
            outgoingBG = new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.chatbubble));
            this.IsGroup = isGroup;
            this.Contacts = contacts;
            ChatRoomAccentColor = new Color(AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.colorPrimaryDark));
            handler = new Handler(Looper.MainLooper);
        }

        #region ViewHolders

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Types 0 and 6 share the audio layout; Bind for that holder then shows or hides the
            // voice controls by type.
            if (viewType == 0 || viewType == 6)
            {
                var chatRoomAudioView = inflater.Inflate(Resource.Layout.view_chat_room_chat_audio, parent, false);
                var chatRoomAudioViewHolder = new ChatRoomAudioViewHolder(this, chatRoomAudioView);
                return chatRoomAudioViewHolder;
            }

            // Types 1 and 2 share the image layout; SetImageChatNeeds tells them apart.
            if (viewType == 1 || viewType == 2)
            {
                var chatRoomImageView = inflater.Inflate(Resource.Layout.view_chat_room_chat_image, parent, false);
                var chatRoomImageViewHolder = new ChatRoomImageViewHolder(this, chatRoomImageView);
                return chatRoomImageViewHolder;
            }

            // Any other type, such as 3, falls through to a file holder.
            var chatRoomFileView = inflater.Inflate(Resource.Layout.view_chat_room_chat_image, parent, false);
            var chatRoomFileViewHolder = new ChatRoomFileViewHolder(this, chatRoomFileView);
            return chatRoomFileViewHolder;
        }

        /// <summary>
        /// Partial rebind: a notify call that carries a payload lands here and changes only part of
        /// the row instead of binding it again.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position, System.Collections.Generic.IList<Java.Lang.Object> payloads)
        {
            // Without a payload this calls the base overload, which in RecyclerView goes on to the
            // two-argument OnBindViewHolder and a full bind.
            if (!payloads.Any())
            {
                base.OnBindViewHolder(holder, position, payloads);
                return;
            }

            var itemModel = chats[position];

            // Only the first payload is read; any others in the same batch are ignored.
            if (payloads[0].ToString() == "begin_upload")
            {
                // Upload started: the busy spinner replaces the percentage bar and the button
                // turns into a close icon.
                var viewHolder = holder as ChatBaseViewholder;

                viewHolder.valProgress.Visibility = ViewStates.Invisible;
                viewHolder.progress.Visibility = ViewStates.Visible;

                viewHolder.ivDownload.Visibility = ViewStates.Visible;
                viewHolder.ivDownload.SetImageResource(Resource.Drawable.ic_circle_close);
                return;
            }

            if (payloads[0].ToString() == "end_upload")
            {
                // Upload finished: the spinner stays visible and the button is hidden.
                var viewHolder = holder as ChatBaseViewholder;

                viewHolder.valProgress.Visibility = ViewStates.Invisible;
                viewHolder.progress.Visibility = ViewStates.Visible;

                viewHolder.ivDownload.Visibility = ViewStates.Invisible;

                return;
            }

            if (payloads[0].ToString() == "cancel_upload")
            {
                // Upload cancelled: both progress views are hidden and the button shows the play
                // icon again.
                var viewHolder = holder as ChatBaseViewholder;

                viewHolder.valProgress.Visibility = ViewStates.Invisible;
                viewHolder.progress.Visibility = ViewStates.Invisible;

                viewHolder.ivDownload.Visibility = ViewStates.Visible;
                viewHolder.ivDownload.SetImageResource(Resource.Drawable.ic_round_play);
                return;
            }

            // "p" and "p_s" cast the holder to the audio type, so they are only meaningful for
            // voice rows; the as-cast yields null for other holders.
            if (payloads[0].ToString() == "p")
            {
                var viewHolder = holder as ChatRoomAudioViewHolder;
                // The seek bar works in steps of 100 ms, the same scale SetVoiceChatNeeds uses for
                // Max, so a position of 12300 ms gives progress 123.
                viewHolder.seekBar.Progress = itemModel.Audio.AudioCurrentPosition / 100;
                return;
            }
            if (payloads[0].ToString() == "p_s")
            {
                var viewHolder = holder as ChatRoomAudioViewHolder;
                viewHolder.seekBar.Progress = itemModel.Audio.AudioCurrentPosition / 100;
                // "p_s" also writes the elapsed time into the length label, for example 65000 ms
                // shown as "1:05".
                viewHolder.tvAudioLength.Text = GetTimeByDuration(itemModel.Audio.AudioCurrentPosition);
                return;
            }
            // Transfer progress: the percent is recomputed from the byte counts and saved on the
            // model, so a later full bind shows the same value.
            if (payloads[0].ToString() == "u_p")
            {
                var viewHolder = holder as ChatBaseViewholder;
                // Example: 512 of 2048 bytes gives 0.25 * 100 = 25; the double casts keep the
                // division from truncating to 0.
                itemModel.Percent = (int)(((double)itemModel.RecivedBytes / (double)itemModel.AllBytes) * 100.0);
                viewHolder.valProgress.Progress = itemModel.Percent;
                viewHolder.tvAudioLength.Text = Utils.GetFileSize(itemModel.RecivedBytes) + "/" + Utils.GetFileSize(itemModel.AllBytes);
                // A send shows the spinner, while a download shows the percentage bar that was
                // just set.
                if (itemModel.Sending)
                {
                    viewHolder.progress.Visibility = ViewStates.Visible;
                    viewHolder.valProgress.Visibility = ViewStates.Invisible;
                }
                else
                {
                    viewHolder.progress.Visibility = ViewStates.Invisible;
                    viewHolder.valProgress.Visibility = ViewStates.Visible;
                }
                return;
            }
        }

        /// <summary>
        /// Full bind: each holder type goes to its matching Bind overload, and the type checks
        /// follow the layouts picked in OnCreateViewHolder.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ChatRoomAudioViewHolder)
            {
                Bind(holder as ChatRoomAudioViewHolder);
            }
            else
            {
                if (holder is ChatRoomImageViewHolder)
                {
                    Bind(holder as ChatRoomImageViewHolder);

                }
                else //file message
                {
                    if (holder is ChatRoomFileViewHolder)
                    {
                        Bind(holder as ChatRoomFileViewHolder);
                    }
                }
            }
        }

        public override int ItemCount
        {
            get
            {
                return chats.Count;
            }
        }

        /// <summary>
        /// Finds where an attachment is or will be stored on the device, first from the local chat
        /// database keyed by the server id.
        /// </summary>
        public string GetFilePath(ChatRoomModel model)
        {
            ChatLocalDB db = new ChatLocalDB();
            var chatInfo = db.AttachedFileByServerId(model.ID);
            if (!string.IsNullOrEmpty(chatInfo?.AttachedFile))
            {
                return chatInfo.AttachedFile;
            }
            else
            {
                // With no stored path, the file name is taken from the attachment URL or path;
                // incoming files get the message id as a prefix, so id 57 with "a.jpg" gives
                // "57_a.jpg" and two files with the same name from different messages stay apart.
                var name = System.IO.Path.GetFileName(model.AttachedFile);
                if (model.Incomming) name = model.ID + "_" + name;

                string destinationPath = "";
                // The folder depends on ChatType: 1 uses images, 2 videos, 6 audio and any other
                // type the general file folder.
                if (model.ChatType == 1)
                {
                    destinationPath = ImageFilesDir;
                }
                else
                {
                    if (model.ChatType == 2)
                    {
                        destinationPath = VideoFilesDir;
                    }
                    else if (model.ChatType == 6)
                    {
                        destinationPath = AudioFilesDir;
                    }
                    else
                    {
                        destinationPath = FilesDir;
                    }
                }

                // The folder is created before the path is returned, so callers can write to the
                // returned path straight away.
                FileManager.CreateDirectory(destinationPath);
                return System.IO.Path.Combine(destinationPath, name);
            }
        }

        internal void Bind(ChatRoomAudioViewHolder holder)
        {
            try
            {
                // AdapterPosition is read at bind time and used to index chats, so the list and
                // the adapter's position must agree at this point.
                int position = holder.AdapterPosition;

                ChatRoomModel chat = chats[position];
                // Every Tag on the row points to the model, so click and seek handlers can find
                // the message without a position.
                holder.ItemView.Tag = chat;
                holder.seekBar.Tag = chat;
                holder.cardChat.Tag = chat;

                holder.tvTitle.Text = chat.Text;
                holder.tvTime.Text = chat.Time;

                // A date header appears only where the date differs from the previous message, so
                // a run of messages from one day shows a single header; at position 0 the date
                // view is left as it is.
                if (position != 0)
                {
                    if (chats[position - 1].Date != chat.Date)
                    {
                        holder.tvDate.Text = chat.Date;
                        holder.tvDate.Visibility = ViewStates.Visible;

                        // Moving the date view to index 0 of its parent keeps the header above the
                        // bubble.
                        ViewGroup parent = holder.tvDate.Parent as ViewGroup;
                        parent.RemoveView(holder.tvDate);
                        parent.AddView(holder.tvDate, 0);
                    }
                    else
                        holder.tvDate.Visibility = ViewStates.Gone;
                }

                // Incoming messages sit on the left in a white card with no status icon; outgoing
                // ones sit on the right in the bubble colour with white text.
                if (chat.Incomming)
                {
                    if (IsGroup)
                    {
                        holder.ivUser.Visibility = ViewStates.Visible;
                        holder.tvUser.Visibility = ViewStates.Visible;

                        // The sender is matched on NewId against FromId; if no contact matches,
                        // the name is blanked and the picture made Invisible, which keeps its
                        // space so the bubbles still line up.
                        var _contact = Contacts.FirstOrDefault(x => x.NewId == chat.FromId);
                        if (_contact != null)
                        {
                            holder.tvUser.Text = _contact.FullName;
                            Utils.SetUserPicture(holder.ivUser, _contact);
                        }
                        else
                        {
                            holder.tvUser.Text = "";
                            holder.ivUser.Visibility = ViewStates.Invisible;
                        }

                    }
                    else
                    {
                        holder.ivUser.Visibility = ViewStates.Gone;
                        holder.tvUser.Visibility = ViewStates.Gone;
                    }

                    holder.ivStatus.Visibility = ViewStates.Gone;
                    // Time and length text take the bubble colour so they stand out on the white
                    // incoming card.
                    holder.tvTime.SetTextColor(outgoingBG);
                    holder.tvAudioLength.SetTextColor(outgoingBG);
                    holder.cardChat.SetCardBackgroundColor((int)Color.White);
                    holder.llChat.SetGravity(GravityFlags.Left);
                }
                else
                {

                    holder.ivStatus.Visibility = ViewStates.Visible;
                    holder.ivUser.Visibility = ViewStates.Gone;
                    holder.tvUser.Visibility = ViewStates.Gone;

                    holder.llChat.SetGravity(GravityFlags.Right);
                    holder.ivStatus.ClearColorFilter();
                    holder.tvTime.SetTextColor(Color.White);
                    holder.tvAudioLength.SetTextColor(Color.White);
                    holder.cardChat.SetCardBackgroundColor((int)outgoingBG);

                    // Status icon: sent and read shows ic_done_all, sent but unread shows
                    // ic_done_all_2, and not yet sent shows the pending icon.
                    if (chat.Sent)
                    {
                        if (chat.IsRead)
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_done_all);
                        else
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_done_all_2);
                    }
                    else
                        holder.ivStatus.SetImageResource(Resource.Drawable.ic_chat_pending);

                }
                // The audio layout also carries plain messages: type 0 hides the voice controls,
                // and type 6 shows them through SetVoiceChatNeeds.
                switch (chat.ChatType)
                {
                    case 0:
                        holder.tvAudioLength.Visibility = ViewStates.Gone;
                        holder.llVoice.Visibility = ViewStates.Gone;

                        // A recycled voice row may have left the card at MatchParent, so the width
                        // is set back to WrapContent and the side padding cleared for a text-only
                        // bubble.
                        if (holder.cardChat.LayoutParameters.Width != ViewGroup.LayoutParams.WrapContent)
                        {
                            ViewGroup.LayoutParams @params = holder.cardChat.LayoutParameters;
                            @params.Width = ViewGroup.LayoutParams.WrapContent;
                            holder.cardChat.LayoutParameters = @params;
                        }

                        holder.llChat.SetPadding(0, 0, 0, 0);

                        holder.tvTitle.Visibility = ViewStates.Visible;
                        break;
                    case 6://Voice messages
                        holder.tvAudioLength.Visibility = ViewStates.Visible;
                        SetVoiceChatNeeds(holder);
                        // One-shot auto action: the id is cleared before the click, so a rebind
                        // caused by that click cannot fire it again.
                        if (UploadLocalId != 0 && chat.LocalId == UploadLocalId)
                        {
                            UploadLocalId = 0;
                            holder.ivDownload.CallOnClick();
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                // Any failure while binding is logged and swallowed, leaving the row partly filled
                // rather than stopping the list.
                ErrorManager.AddLog(exc, "");
            }
        }

        /// <summary>
        /// Same header, sender and status steps as the audio Bind, then image and video state
        /// through SetImageChatNeeds.
        /// </summary>
        internal void Bind(ChatRoomImageViewHolder holder)
        {
            try
            {
                int position = holder.AdapterPosition;
                ChatRoomModel chat = chats[position];
                holder.ItemView.Tag = chat;
                holder.cardChat.Tag = chat;
                holder.tvTitle.Text = chat.Text;
                holder.tvTime.Text = chat.Time;

                if (position != 0)
                {
                    if (chats[position - 1].Date != chat.Date)
                    {
                        holder.tvDate.Text = chat.Date;
                        holder.tvDate.Visibility = ViewStates.Visible;

                        ViewGroup parent = holder.tvDate.Parent as ViewGroup;
                        parent.RemoveView(holder.tvDate);
                        parent.AddView(holder.tvDate, 0);
                    }
                    else
                        holder.tvDate.Visibility = ViewStates.Gone;
                }

                if (chat.Incomming)
                {
                    if (IsGroup)
                    {
                        holder.ivUser.Visibility = ViewStates.Visible;
                        holder.tvUser.Visibility = ViewStates.Visible;

                        var _contact = Contacts.FirstOrDefault(x => x.NewId == chat.FromId);
                        if (_contact != null)
                        {
                            holder.tvUser.Text = _contact.FullName;
                            Utils.SetUserPicture(holder.ivUser, _contact);
                        }
                        else
                        {
                            holder.tvUser.Text = "";
                            holder.ivUser.Visibility = ViewStates.Invisible;
                        }

                    }
                    else
                    {
                        holder.ivUser.Visibility = ViewStates.Gone;
                        holder.tvUser.Visibility = ViewStates.Gone;
                    }

                    holder.ivStatus.Visibility = ViewStates.Gone;
                    holder.tvTime.SetTextColor(outgoingBG);
                    holder.tvAudioLength.SetTextColor(outgoingBG);
                    holder.cardChat.SetCardBackgroundColor((int)Color.White);
                    holder.llChat.SetGravity(GravityFlags.Left);
                }
                else
                {

                    holder.ivStatus.Visibility = ViewStates.Visible;
                    holder.ivUser.Visibility = ViewStates.Gone;
                    holder.tvUser.Visibility = ViewStates.Gone;

                    holder.llChat.SetGravity(GravityFlags.Right);
                    holder.ivStatus.ClearColorFilter();
                    holder.tvTime.SetTextColor(Color.White);
                    holder.tvAudioLength.SetTextColor(Color.White);
                    holder.cardChat.SetCardBackgroundColor((int)outgoingBG);

                    if (chat.Sent)
                    {
                        if (chat.IsRead)
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_done_all);
                        else
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_done_all_2);
                    }
                    else
                        holder.ivStatus.SetImageResource(Resource.Drawable.ic_chat_pending);

                }

                // Only types 1 and 2 reach the media setup; other types get just the shared header
                // and bubble styling.
                switch (chat.ChatType)
                {
                    case 1:
                    case 2:
                        {
                            SetImageChatNeeds(holder);

                            if (UploadLocalId != 0 && chat.LocalId == UploadLocalId)
                            {
                                UploadLocalId = 0;
                                holder.ivDownload.CallOnClick();
                            }
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                ErrorManager.AddLog(exc, "");
            }
        }

        /// <summary>
        /// Same shared steps again; file rows run SetFileChatNeeds for every type that lands on
        /// this holder, with no type check.
        /// </summary>
        internal void Bind(ChatRoomFileViewHolder holder)
        {
            try
            {
                int position = holder.AdapterPosition;

                ChatRoomModel chat = chats[position];
                holder.ItemView.Tag = chat;
                holder.cardChat.Tag = chat;
                holder.tvTitle.Text = chat.Text;
                holder.tvTime.Text = chat.Time;

                if (position != 0)
                {
                    if (chats[position - 1].Date != chat.Date)
                    {
                        holder.tvDate.Text = chat.Date;
                        holder.tvDate.Visibility = ViewStates.Visible;

                        ViewGroup parent = holder.tvDate.Parent as ViewGroup;
                        parent.RemoveView(holder.tvDate);
                        parent.AddView(holder.tvDate, 0);
                    }
                    else
                        holder.tvDate.Visibility = ViewStates.Gone;
                }

                if (chat.Incomming)
                {
                    if (IsGroup)
                    {
                        holder.ivUser.Visibility = ViewStates.Visible;
                        holder.tvUser.Visibility = ViewStates.Visible;

                        var _contact = Contacts.FirstOrDefault(x => x.NewId == chat.FromId);
                        if (_contact != null)
                        {
                            holder.tvUser.Text = _contact.FullName;
                            Utils.SetUserPicture(holder.ivUser, _contact);
                        }
                        else
                        {
                            holder.tvUser.Text = "";
                            holder.ivUser.Visibility = ViewStates.Invisible;
                        }

                    }
                    else
                    {
                        holder.ivUser.Visibility = ViewStates.Gone;
                        holder.tvUser.Visibility = ViewStates.Gone;
                    }

                    holder.ivStatus.Visibility = ViewStates.Gone;
                    holder.tvTime.SetTextColor(outgoingBG);
                    holder.tvAudioLength.SetTextColor(outgoingBG);
                    holder.cardChat.SetCardBackgroundColor((int)Color.White);
                    holder.llChat.SetGravity(GravityFlags.Left);
                }
                else
                {

                    holder.ivStatus.Visibility = ViewStates.Visible;
                    holder.ivUser.Visibility = ViewStates.Gone;
                    holder.tvUser.Visibility = ViewStates.Gone;

                    holder.llChat.SetGravity(GravityFlags.Right);
                    holder.ivStatus.ClearColorFilter();
                    holder.tvTime.SetTextColor(Color.White);
                    holder.tvAudioLength.SetTextColor(Color.White);
                    holder.cardChat.SetCardBackgroundColor((int)outgoingBG);
                    if (chat.Sent)
                    {
                        if (chat.IsRead)
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_done_all);
                        else
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_done_all_2);
                    }
                    else
                        holder.ivStatus.SetImageResource(Resource.Drawable.ic_chat_pending);

                }

                SetFileChatNeeds(holder);
                // Same one-shot click as in the other Bind methods, clearing the id first.
                if (UploadLocalId != 0 && chat.LocalId == UploadLocalId)
                {
                    UploadLocalId = 0;
                    holder.ivDownload.CallOnClick();
                }

            }
            catch (Exception exc)
            {
                ErrorManager.AddLog(exc, "");
            }
        }

        #endregion

        #region HelpingMethods

        /// <summary>
        /// Fills the voice controls; it reads the model again from AdapterPosition, so the caller
        /// must have bound the same position.
        /// </summary>
        private void SetVoiceChatNeeds(ChatRoomAudioViewHolder holder)
        {
            int position = holder.AdapterPosition;
            ChatRoomModel chat = chats[position];

            // The thumb takes the accent colour through a SrcIn filter, which keeps its shape and
            // replaces its colour.
            holder.seekBar.Thumb.SetColorFilter(ChatRoomAccentColor, PorterDuff.Mode.SrcIn);
            holder.seekBar.Progress = chat.Audio.AudioCurrentPosition / 100;

            holder.llVoice.Visibility = ViewStates.Visible;

            // Voice bubbles fill the row width, and the 110 px padding on the side away from the
            // sender keeps them off the far edge.
            ViewGroup.LayoutParams @params = holder.cardChat.LayoutParameters;
            @params.Width = ViewGroup.LayoutParams.MatchParent;
            holder.cardChat.LayoutParameters = @params;

            if (chat.Incomming)
                holder.llChat.SetPadding(0, 0, 110, 0);
            else
                holder.llChat.SetPadding(110, 0, 0, 0);

            // tvTitle is hidden when there is no text and shown otherwise.
            if (string.IsNullOrEmpty(chat.Text))
                holder.tvTitle.Visibility = ViewStates.Gone;
            else
                holder.tvTitle.Visibility = ViewStates.Visible;

            // While a transfer runs, the label shows the file size; a send shows the spinner and a
            // download the percentage bar.
            if ((chat.Downloading) || (chat.Sending))
            {
                holder.tvAudioLength.Text = (this.GetFileSizeString(chat));

                if (chat.Sending)
                {
                    holder.progress.Visibility = ViewStates.Visible;
                    holder.valProgress.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.progress.Visibility = ViewStates.Invisible;
                    holder.valProgress.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                holder.progress.Visibility = ViewStates.Invisible;
                holder.valProgress.Visibility = ViewStates.Invisible;
                holder.ivDownload.Visibility = ViewStates.Visible;

                // A downloaded file gives the real duration from the local file, and the seek bar
                // max uses 100 ms steps, so 45000 ms gives Max 450.
                if (this.CheckIsDownloaded(chat))
                {
                    var x = holder.GetOGGDuration(GetFilePath(chat));
                    holder.seekBar.Max = (int)(x / 100);
                    // A paused or running clip shows its current position; otherwise the total
                    // length is shown.
                    if ((chat.Audio?.AudioCurrentPosition ?? 0) > 0)
                        holder.tvAudioLength.Text = GetTimeByDuration(chat.Audio.AudioCurrentPosition);
                    else
                        holder.tvAudioLength.Text = GetTimeByDuration(x);
                    // The shared player is moved to this chat's id when the row is found playing,
                    // so it follows the row that shows the pause icon.
                    if (holder.IsPlaying(chat))
                    {
                        if (audioPlayer.ChatId != chat.ID)
                        {
                            audioPlayer.ChatId = chat.ID;
                        }
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_pause_circle_voice_message);
                    }
                    else
                    {
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_play_cirlce_voice_message);
                    }
                }
                else
                {
                    // Without a local file the duration comes from the model, and the button
                    // offers a download for incoming messages.
                    if (chat.Incomming)
                    {
                        var y = holder.GetOGGDuration(chat);
                        holder.seekBar.Max = (int)(y / 100);
                        holder.tvAudioLength.Text = GetTimeByDuration(y);
                        holder.ivDownload.SetImageResource(Resource.Drawable.baseline_cloud_download_24);
                    }
                    else
                    {
                        // An outgoing message with id 0 has no server copy yet, so it shows the
                        // play icon instead of a download icon.
                        if (chat.ID == 0)
                            holder.ivDownload.SetImageResource(Resource.Drawable.ic_round_play);
                        else
                        {
                            var z = holder.GetOGGDuration(chat);
                            holder.seekBar.Max = (int)(z / 100);
                            holder.tvAudioLength.Text = GetTimeByDuration(z);
                            holder.ivDownload.SetImageResource(Resource.Drawable.baseline_cloud_download_24);
                        }
                    }
                }

            }
            return;
        }

        /// <summary>
        /// Sets the image or video preview and its overlay button for the row at the holder's
        /// position.
        /// </summary>
        private void SetImageChatNeeds(ChatRoomImageViewHolder holder)
        {
            int position = holder.AdapterPosition;
            ChatRoomModel chat = chats[position];

            if (string.IsNullOrEmpty(chat.Text))
                holder.tvTitle.Visibility = ViewStates.Gone;
            else
                holder.tvTitle.Visibility = ViewStates.Visible;

            // During a transfer the button becomes a close icon; a send shows "sent/total" bytes
            // with the spinner, and a download shows the stored percent.
            if ((chat.Downloading) || (chat.Sending))
            {
                holder.ivDownload.SetImageResource(Resource.Drawable.ic_circle_close);
                holder.valProgress.Progress = chat.Percent;
                if (chat.Sending)
                {
                    holder.tvAudioLength.Text = Utils.GetFileSize(chat.RecivedBytes) + "/" + Utils.GetFileSize(chat.AllBytes);
                    holder.progress.Visibility = ViewStates.Visible;
                    holder.valProgress.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.tvAudioLength.Text = "";
                    holder.progress.Visibility = ViewStates.Invisible;
                    holder.valProgress.Visibility = ViewStates.Visible;
                }

                // During a transfer the preview comes from the attachment URL, using the server
                // thumbnail when one is found.
                ShowImage(holder.ivMain, chat.AttachedFile, true);

            }
            else
            {
                holder.progress.Visibility = ViewStates.Invisible;
                holder.valProgress.Visibility = ViewStates.Invisible;

                // Downloaded images hide the button; downloaded videos show a play button and the
                // duration read from the local file when it exists.
                if (this.CheckIsDownloaded(chat))
                {
                    holder.progress.Visibility = ViewStates.Invisible;
                    if (chat.ChatType == 1)
                    {
                        holder.ivDownload.Visibility = ViewStates.Gone;
                        holder.tvAudioLength.Text = "";
                    }
                    else
                    {
                        if (chat.ChatType == 2)
                        {
                            holder.ivDownload.Visibility = ViewStates.Visible;
                            holder.ivDownload.SetImageResource(Resource.Drawable.ic_play_cirlce_voice_message);
                            var path = GetFilePath(chat);
                            if (System.IO.File.Exists(path))
                                holder.tvAudioLength.Text = GetTimeByDuration(holder.GetVideoDuration(path));
                            else
                                holder.tvAudioLength.Text = "";


                        }
                    }

                    // Downloaded media are shown from the local path at full size, without the
                    // thumbnail lookup.
                    var imagePath = GetFilePath(chat);
                    ShowImage(holder.ivMain, imagePath, false);
                }
                else
                {

                    if (chat.ChatType == 1 || chat.ChatType == 2)
                        holder.ivDownload.Visibility = ViewStates.Visible;


                    // Media not yet downloaded show a thumbnail of the remote attachment along
                    // with the expected size.
                    var avatar = chat.AttachedFile;
                    ShowImage(holder.ivMain, avatar, true);

                    holder.tvAudioLength.Text = GetFileSizeString(chat);

                    if (chat.Incomming)
                        holder.ivDownload.SetImageResource(Resource.Drawable.baseline_cloud_download_24);
                    else
                    {
                        // As in the voice case, an outgoing message with id 0 shows play, and one
                        // already on the server shows download.
                        if (chat.ID == 0)
                        {
                            holder.ivDownload.SetImageResource(Resource.Drawable.ic_round_play);
                        }
                        else
                            holder.ivDownload.SetImageResource(Resource.Drawable.baseline_cloud_download_24);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the file row's icon, size label and button in the same transfer, downloaded and
        /// remote states as the image rows.
        /// </summary>
        private void SetFileChatNeeds(ChatRoomFileViewHolder holder)
        {
            int position = holder.AdapterPosition;
            ChatRoomModel chat = chats[position];

            if (string.IsNullOrEmpty(chat.Text))
                holder.tvTitle.Visibility = ViewStates.Gone;
            else
                holder.tvTitle.Visibility = ViewStates.Visible;

            if ((chat.Downloading) || (chat.Sending))
            {
                holder.ivDownload.SetImageResource(Resource.Drawable.ic_circle_close);
                holder.valProgress.Progress = chat.Percent;
                if (chat.Sending)
                {
                    holder.tvAudioLength.Text = Utils.GetFileSize(chat.RecivedBytes) + "/" + Utils.GetFileSize(chat.AllBytes);
                    holder.progress.Visibility = ViewStates.Visible;
                    holder.valProgress.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.tvAudioLength.Text = "";
                    holder.progress.Visibility = ViewStates.Invisible;
                    holder.valProgress.Visibility = ViewStates.Visible;
                }

                ShowIconFile(holder, chat, true);

            }
            else
            {
                holder.progress.Visibility = ViewStates.Invisible;
                holder.valProgress.Visibility = ViewStates.Invisible;

                // A downloaded file hides the button, since the row has no further action to offer
                // for it.
                if (this.CheckIsDownloaded(chat))
                {
                    ShowIconFile(holder, chat, false);
                    holder.ivDownload.Visibility = ViewStates.Invisible;
                    holder.tvAudioLength.Text = GetFileSizeString(chat);

                }
                else
                {
                    holder.tvAudioLength.Text = GetFileSizeString(chat);
                    holder.ivDownload.Visibility = ViewStates.Visible;

                    if (chat.Incomming)
                    {
                        ShowIconFile(holder, chat, true);
                        holder.ivDownload.SetImageResource(Resource.Drawable.baseline_cloud_download_24);
                    }
                    else
                    {
                        // An unsent outgoing file (id 0) shows the full icon with a play button,
                        // while other cases show the thumbnail form with a download button.
                        if (chat.ID == 0)
                        {
                            ShowIconFile(holder, chat, false);
                            holder.ivDownload.SetImageResource(Resource.Drawable.ic_round_play);
                        }
                        else
                        {
                            ShowIconFile(holder, chat, true);
                            holder.ivDownload.SetImageResource(Resource.Drawable.baseline_cloud_download_24);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats milliseconds as minutes and zero-padded seconds: 125000 ms gives 2 whole minutes
        /// and 125 seconds, and 125 - 2 * 60 = 5 gives "2:05".
        /// </summary>
        public string GetTimeByDuration(long duration)
        {
            var time = new System.Text.StringBuilder();
            var milliSeconds = Java.Util.Concurrent.TimeUnit.Milliseconds.ToMinutes(duration);
            time.Append(milliSeconds);
            time.Append(":");
            // Minutes are not padded, so 10 minutes or more simply widen the text, such as
            // "12:30".
            time.Append((Java.Util.Concurrent.TimeUnit.Milliseconds.ToSeconds(duration) - (milliSeconds * 60)).ToString("00"));
            return time.ToString();
        }

        /// <summary>
        /// Type 3 shows the document icon and every other type the generic attachment icon.
        /// </summary>
        private void ShowIconFile(ChatRoomFileViewHolder holder, ChatRoomModel model, bool thumbnail)
        {
            if (model.ChatType == 3)
            {
                ShowImage(holder.ivMain, Resource.Drawable.ic_document, thumbnail);
            }
            else
            {
                ShowImage(holder.ivMain, Resource.Drawable.ic_attachment, thumbnail);
            }
        }

        /// <summary>
        /// Loads a path, URL or drawable id into the view with Glide, caching on disk and skipping
        /// animation and transformation.
        /// </summary>
        private void ShowImage(ImageView ivMain, Java.Lang.Object attachedFile, bool isThumbnail)
        {
            var op = new Bumptech.Glide.Request.RequestOptions();
            // The memory cache flag is set from the negation of the options' current cacheable
            // setting.
            op.SkipMemoryCache(!op.IsMemoryCacheable);
            op.DiskCacheStrategy_T(Bumptech.Glide.Load.Engine.DiskCacheStrategy.All);
            op.DontAnimate_T();
            op.DontTransform_T();
            // For thumbnails the file name is replaced by ".thumbnail/" plus the name, so
            // ".../img/a.jpg" becomes ".../img/.thumbnail/a.jpg"; the new URL is used only when
            // the size lookup returns something other than -1, otherwise the original is loaded.
            if (isThumbnail)
            {
                var arr = attachedFile.ToString();
                var newUrl = arr.Replace(System.IO.Path.GetFileName(arr), ".thumbnail/" + System.IO.Path.GetFileName(arr));
                long siz = Utils.GetServerFileSizeByUrl(newUrl);
                if (siz > -1) attachedFile = newUrl;
            }
            Bumptech.Glide.Glide.With(Context).Load(attachedFile).Apply(op).Into(ivMain);
        }

        /// <summary>
        /// Formats the size from GetFileSize through Utils.GetFileSize for the length label.
        /// </summary>
        public string GetFileSizeString(ChatRoomModel model)
        {
            return Utils.GetFileSize(GetFileSize(model));
        }

        /// <summary>
        /// Finds the attachment size and caches it in AllBytes: a known value is returned at once,
        /// then the local file length is tried, then a number in the attachment name.
        /// </summary>
        public long GetFileSize(ChatRoomModel model)
        {
            try
            {
                // Any positive AllBytes ends the lookup, so once a size is found no file or name
                // is checked again.
                if (model.AllBytes > 0) return model.AllBytes;

                string path = GetFilePath(model);
                if ((System.IO.File.Exists(path)) && (new System.IO.FileInfo(path).Length > 0))
                {
                    model.AllBytes = new System.IO.FileInfo(path).Length;
                }
                else
                {
                    // Voice messages (type 6) skip the name rule; for others the digits after the
                    // last underscore are the size, so "report_20480.pdf" gives 20480.
                    if ((!string.IsNullOrEmpty(model.AttachedFile)) && (model.ChatType != 6))
                    {
                        var arr = System.IO.Path.GetFileNameWithoutExtension(model.AttachedFile);
                        // A name part that is not a number throws, the catch below swallows it,
                        // and AllBytes stays as it was, 0 if nothing set it.
                        model.AllBytes = long.Parse(arr.Substring(arr.LastIndexOf("_") + 1));
                    }
                }
            }
            catch
            {

            }

            return model.AllBytes;
        }

        /// <summary>
        /// Checks whether the attachment exists at its local path and stores the answer in
        /// Downloaded.
        /// </summary>
        public bool CheckIsDownloaded(ChatRoomModel model)
        {
            if (string.IsNullOrEmpty(model.AttachedFile))
                return false;

            // A message with id 0 has no server copy, so it is never treated as downloaded, even
            // if a local file exists.
            if (model.ID == 0) return false;

            model.Downloaded = System.IO.File.Exists(GetFilePath(model));
            return model.Downloaded;
        }
        #endregion
    }
}
