/*
 * Binds a list of ChatRoomModel messages to a RecyclerView, picking one of three view holders from
 * each message's ChatType and filling it with text, time, date header, sender details, delivery
 * ticks and media state. GetFilePath, CheckIsDownloaded and GetFileSize work out where an
 * attachment sits on disk, whether it is there and how large it is. The Set*ChatNeeds helpers use
 * those answers to choose between progress bars and play, download, upload or close icons.
 * Progress and playback changes arrive as string payloads on the partial OnBindViewHolder, which
 * touches only the affected widgets. The audio player, directory override and Disposed flag are
 * static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.ChatRoom;
using BRIMEVEL.AndroidApp.Student.Screens.ChatRoom;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Util.Concurrent;
using Refractored.Controls;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace BRIMEVEL.AndroidApp.Student.Adapters.Chat
{
    /// <summary>
    /// Implements IDisposable only to reset the shared static state. The RecyclerView contract is
    /// met by GetItemViewType, OnCreateViewHolder, the two OnBindViewHolder overloads and
    /// ItemCount.
    /// </summary>
    public class ChatRoomAdapter : RecyclerView.Adapter, IDisposable
    {
        public ChatRoomActivity Context;
        /// <summary>
        /// Held by reference from the constructor and never copied, so changes the caller makes to
        /// this list show up on the next bind; every bind and payload reads chats[position].
        /// </summary>
        public List<ChatRoomModel> chats;
        
        public LayoutInflater inflater;
        /// <summary>
        /// Resolved from the mainDark1 colour resource. Used as the card background of outgoing
        /// messages and as the time and length text colour of incoming ones.
        /// </summary>
        public Color outgoingBG;
        /// <summary>
        /// When true, incoming messages show the sender's name and picture, looked up in Contacts
        /// by FromId.
        /// </summary>
        public bool IsGroup = false;
        public List<ContactModel> Contacts;

        /// <summary>
        /// When non-empty, each of the four directory properties below returns this value instead
        /// of its own chat subfolder. Dispose sets it back to null.
        /// </summary>
        public static string audioFilesDir = null;

        /// <summary>
        /// Resolved from the accent colour resource and used to tint the voice seek bar's thumb.
        /// </summary>
        public Android.Graphics.Color ChatRoomAccentColor;

        /// <summary>
        /// Created on the main looper, so work posted through it runs on the UI thread.
        /// </summary>
        public Handler handler;

        /// <summary>
        /// LocalId of a message whose button should be pressed automatically the next time its row
        /// is bound; zero means none. Each Bind clears it before calling CallOnClick, so the click
        /// fires only once even if the row is bound again.
        /// </summary>
        public long UploadLocalId;
        /// <summary>
        /// Static, so every adapter instance and every holder sees the same player. Dispose
        /// releases it and sets it to null.
        /// </summary>
        public static Screens.ChatRoom.AudioPlayer audioPlayer;
        /// <summary>
        /// Static flag shared by all instances. Dispose sets it and the constructor clears it.
        /// </summary>
        public static bool Disposed = false;
      
        /// <summary>
        /// Sets Disposed, then releases the player and drops the directory override. If the
        /// player's Dispose throws, the exception is swallowed and the two lines after it are
        /// skipped, so audioPlayer and audioFilesDir keep their values.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Disposed = true;
                audioPlayer?.Dispose();
                audioPlayer = null;
                audioFilesDir = null;
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Rebuilt on every read from the app's external files directory plus chat/video. This
        /// property does not create the folder; GetFilePath handles that.
        /// </summary>
        public static string VideoFilesDir
        {
            get
            {
                if (string.IsNullOrEmpty(audioFilesDir))
                    return Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path + "/chat/video";
                return audioFilesDir;
            }
        }
        /// <summary>
        /// Same fallback rule as VideoFilesDir, using the chat/image subfolder.
        /// </summary>
        public static string ImageFilesDir
        {
            get
            {
                if (string.IsNullOrEmpty(audioFilesDir))
                    return Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path + "/chat/image";
                return audioFilesDir;
            }
        }
        /// <summary>
        /// Same fallback rule, using chat/file. GetFilePath uses this for every ChatType other than
        /// 1, 2 and 6.
        /// </summary>
        public static string FilesDir
        {
            get
            {
                if (string.IsNullOrEmpty(audioFilesDir))
                    return Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path + "/chat/file";
                return audioFilesDir;
            }
        }
        /// <summary>
        /// Same fallback rule, using chat/audio, for ChatType 6.
        /// </summary>
        public static string AudioFilesDir
        {
            get
            {
                if (string.IsNullOrEmpty(audioFilesDir))
                    return Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path + "/chat/audio";
                return audioFilesDir;
            }
        }

        /// <summary>
        /// The view type is the message's ChatType as is. 0 and 6 go to the audio holder, 1 and 2
        /// to the image holder, and any other value to the file holder.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return chats[position].ChatType;
        }

        public ChatRoomAdapter(ChatRoomActivity context, List<ChatRoomModel> chats, bool isGroup, List<ContactModel> contacts)
        {
            // Disposed is static, so creating a new adapter clears a flag that an earlier
            // adapter's Dispose left set.
            Disposed = false;
            this.Context = context;
            this.chats = chats;
            this.inflater = LayoutInflater.From(context);
            this.outgoingBG = new Color(ContextCompat.GetColor(context, Resource.Color.mainDark1));
            this.IsGroup = isGroup;
            this.Contacts = contacts;
            this.ChatRoomAccentColor = new Color(ContextCompat.GetColor(context, Resource.Color.accent));
            // Looper.MainLooper ties this handler to the UI thread, whichever thread builds the
            // adapter.
            this.handler = new Handler(Looper.MainLooper);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Text (0) and voice (6) messages share one layout and holder. Bind switches between
            // the two looks, so the type 0 branch there must undo the width and padding that a
            // voice bind sets on a recycled holder.
            if (viewType == 0 || viewType == 6)
            {
                View audioItem = inflater.Inflate(Resource.Layout.Lesson_audio_chat_in_out, parent, false);
                ChatRoomAudioViewHolder viewHolder = new ChatRoomAudioViewHolder(this, audioItem);
                return viewHolder;
            }
            else if (viewType == 1 || viewType == 2)
            {
                View imageItem = inflater.Inflate(Resource.Layout.Lesson_image_chat_in_out, parent, false);
                ChatRoomImageViewHolder viewHolder = new ChatRoomImageViewHolder(this, imageItem);
                return viewHolder;
            }
            else
            {
                // Reached for every type not matched above, including 3 and any unknown value.
                View fileItem = inflater.Inflate(Resource.Layout.Lesson_image_chat_in_out, parent, false);
                ChatRoomFileViewHolder viewHolder = new ChatRoomFileViewHolder(this, fileItem);
                return viewHolder;
            }
        }

        /// <summary>
        /// Lets a caller refresh one row's progress or playback widgets without a full rebind. Only
        /// the first payload is read, cast to string and compared. An unrecognised string changes
        /// nothing, and an empty payload list falls back to the full bind.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position, IList<Java.Lang.Object> payloads)
        {
            if (payloads.Any())
            {
                ChatRoomModel item = chats[position];
                // Starting an upload shows the indeterminate spinner, hides the percentage bar and
                // turns the button into a close icon.
                if (((string)payloads[0]) == "begin_upload")
                {
                    var hol1 = holder as ChatBaseViewholder;
                    hol1.valProgress.Visibility = ViewStates.Invisible;
                    hol1.progress.Visibility = ViewStates.Visible;
                    hol1.ivDownload.Visibility = ViewStates.Visible;
                    hol1.ivDownload.SetImageResource(Resource.Drawable.ic_close_white);
                }
                else if (((string)payloads[0]) == "end_upload")
                {
                    // Finishing an upload hides the button but leaves the spinner visible. A later
                    // full bind sets the final state.
                    var hol1 = holder as ChatBaseViewholder;
                    hol1.valProgress.Visibility = ViewStates.Invisible;
                    hol1.progress.Visibility = ViewStates.Visible;
                    hol1.ivDownload.Visibility = ViewStates.Invisible;                  
                }
                else  if (((string)payloads[0]) == "cancel_upload")
                {
                    // On cancel, both progress views are hidden and the upload icon comes back on
                    // the button.
                    var hol = holder as ChatBaseViewholder;
                    hol.valProgress.Visibility = ViewStates.Invisible;
                    hol.progress.Visibility = ViewStates.Invisible;
                    hol.ivDownload.Visibility = ViewStates.Visible;
                    hol.ivDownload.SetImageResource(Resource.Drawable.ic_upload);
                }
                else if (((string)payloads[0]) == "p")
                {
                    // The playback position is in milliseconds and the seek bar counts tenths of a
                    // second. For example, 12,345 ms gives progress 123 after integer division.
                    var hol = holder as ChatRoomAudioViewHolder;
                    hol.seekBar.Progress = item.Audio.AudioCurrentPosition / 100 ;
                }
                else if (((string)payloads[0]) == "p_s")
                {
                    // Same seek bar update as "p", and the length label also shows the current
                    // position, e.g. 12,345 ms shows "0:12".
                    var hol = holder as ChatRoomAudioViewHolder;
                    hol.seekBar.Progress = item.Audio.AudioCurrentPosition / 100 ;
                    hol.tvAudioLength.Text = GetTimeByDuration(item.Audio.AudioCurrentPosition);
                }
                else if (((string)payloads[0]) == "u_p")
                {
                    var hol = holder as ChatBaseViewholder;
                    // The percentage is worked out in doubles and then truncated. For example, 250
                    // of 1,000 bytes gives 0.25 × 100 = 25. It is stored on the model so a later
                    // full bind shows the same value.
                    item.Percent = (int)(((double)item.RecivedBytes/ (double)item.AllBytes) * 100 );
                    hol.valProgress.Progress = item.Percent;
                    hol.tvAudioLength.Text = Utils.GetFileSize(item.RecivedBytes) + "/" + Utils.GetFileSize(item.AllBytes);
                    // While sending, the indeterminate spinner is shown. While receiving, the
                    // determinate bar with the stored percentage is shown.
                    if (item.Sending)
                    {
                        hol.progress.Visibility = ViewStates.Visible;
                        hol.valProgress.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        hol.progress.Visibility = ViewStates.Invisible;
                        hol.valProgress.Visibility = ViewStates.Visible;
                    }
                }
            }
            else
            {
                // The base implementation ends in the two-argument overload below, so an empty
                // payload leads to a full bind.
                base.OnBindViewHolder(holder, position, payloads);
            }
        }
        
        /// <summary>
        /// Dispatches on the holder's runtime type. A holder of any other type is left unbound.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ChatRoomAudioViewHolder)
            {
                Bind((ChatRoomAudioViewHolder)holder,position);
            }
            else if (holder is ChatRoomImageViewHolder)
            {
                Bind((ChatRoomImageViewHolder)holder,position);
            }
            else if (holder is ChatRoomFileViewHolder)
            {
                Bind((ChatRoomFileViewHolder)holder, position);
            }
        }

        public override int ItemCount => chats.Count;

        /// <summary>
        /// Looks first for a path stored in the local chat database under this server ID. If none
        /// is stored, it takes the server file name and places it in the folder for its ChatType.
        /// Incoming files get an ID prefix so that same-named files from different messages do not
        /// collide. For example, incoming ID 42 with AttachedFile ending in a.jpg and type 1 gives
        /// ImageFilesDir/42_a.jpg.
        /// </summary>
        public string GetFilePath(ChatRoomModel model)
        {
            var chatDB = new ChatLocalDB();
           Tbl_Chat tbl_Chat= chatDB.AttachedFileByServerId(model.ID);
            if(!string.IsNullOrEmpty(tbl_Chat?.AttachedFile))
                return tbl_Chat.AttachedFile;

            var fileName = Path.GetFileName(model.AttachedFile);
            if (model.Incomming)
                fileName = model.ID + "_" +fileName ;
            string path;
            if (model.ChatType == 1)
                path = ImageFilesDir;
            else if (model.ChatType == 2)
                path = VideoFilesDir;
            else if (model.ChatType == 6)
                path = AudioFilesDir;
            else
                path = FilesDir;
            // This folder step runs on every call, including calls that only test File.Exists on
            // the result.
            FileManager.CreateDirectory(path);
            return Path.Combine(path, fileName);
        }

        /// <summary>
        /// Fills a text (type 0) or voice (type 6) row. Any exception during binding is logged and
        /// swallowed, so the row may be left partly bound instead of failing the list.
        /// </summary>
        internal void Bind(ChatRoomAudioViewHolder holder, int position)
        {
            try
            {
                var chat = chats[position];
                // The model is stored as the Tag of the row, seek bar and card, so code that reads
                // these views gets the message without looking up a position.
                holder.ItemView.Tag = chat;
                holder.seekBar.Tag = chat;
                holder.cardChat.Tag = chat;

                holder.tvTitle.Text = chat.Text;
                holder.tvTime.Text = chat.Time;
                // A date header is shown only when this message's Date differs from the previous
                // message's, e.g. on the first message of a new day. The header is then moved to
                // index 0 of its parent so it comes first. At position 0 this block is skipped.
                if (position != 0)
                {
                    if (chats[position - 1].Date != chat.Date)
                    {
                        holder.tvDate.Text = chat.Date;
                        holder.tvDate.Visibility = ViewStates.Visible;
                        var v = holder.tvDate.Parent as ViewGroup;
                        v.RemoveView(holder.tvDate);
                        v.AddView(holder.tvDate, 0);
                    }
                    else
                        holder.tvDate.Visibility = ViewStates.Gone;
                }
                if (chat.Incomming)
                {
                    // In a group chat the sender's name and picture are shown. ivUser's Tag holds
                    // the contact's index in Contacts, not the contact itself.
                    if (IsGroup)
                    {
                        holder.ivUser.Visibility = ViewStates.Visible;
                        holder.tvUser.Visibility = ViewStates.Visible;
                        // Contacts are matched by NewId. If there is no match, the name is
                        // cleared and the picture is hidden.
                        var contact = Contacts.FirstOrDefault(x => x.NewId == chat.FromId);
                        if (contact != null)
                        {
                            holder.tvUser.Text = contact.FullName;
                            holder.ivUser.Tag = Contacts.IndexOf(contact);
                            Utils.SetUserPicture(holder.ivUser, contact);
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

                    // Incoming look: no status tick, white card, left gravity, and time and length
                    // in the outgoingBG colour.
                    holder.ivStatus.Visibility = ViewStates.Gone;
                    holder.tvTime.SetTextColor(outgoingBG);
                    holder.tvAudioLength.SetTextColor(outgoingBG);
                    holder.cardChat.SetCardBackgroundColor(Color.White);
                    holder.llChat.SetGravity(GravityFlags.Left);
                }
                else
                {
                    // Outgoing look: right gravity and the colours swapped. Any colour filter on
                    // the status icon is cleared before a tick drawable is chosen.
                    holder.ivStatus.Visibility = ViewStates.Visible;
                    holder.ivUser.Visibility = ViewStates.Gone;
                    holder.tvUser.Visibility = ViewStates.Gone;
                    holder.llChat.SetGravity(GravityFlags.Right);
                    holder.ivStatus.ClearColorFilter();
                    holder.tvTime.SetTextColor(Color.White);
                    holder.tvAudioLength.SetTextColor(Color.White);
                    holder.cardChat.SetCardBackgroundColor(outgoingBG);
                    // Tick choice: sent and read shows the seen tick, sent but unread shows the
                    // sent tick, and not sent shows the error tick.
                    if (chat.Sent)
                    {
                        if (chat.IsRead)
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_seen);
                        else
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_sent);
                    }
                    else
                        holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_error);
                }

                switch (chat.ChatType)
                {
                    // Plain text: hides the voice widgets and returns the card to WrapContent
                    // width with no padding. This undoes what a voice bind did to this recycled
                    // holder.
                    case 0:
                        {
                            holder.tvAudioLength.Visibility = ViewStates.Gone;
                            holder.llVoice.Visibility = ViewStates.Gone;
                            if (holder.cardChat.LayoutParameters.Width != ViewGroup.LayoutParams.WrapContent)
                            {
                                var layoutParams = holder.cardChat.LayoutParameters;
                                layoutParams.Width = ViewGroup.LayoutParams.WrapContent;
                                holder.cardChat.LayoutParameters = layoutParams;
                            }
                            holder.llChat.SetPadding(0, 0, 0, 0);
                            holder.tvTitle.Visibility = ViewStates.Visible;
                        }
                        break;
                    // Voice: SetVoiceChatNeeds sets width, padding, progress and button. The
                    // pending auto-click runs afterwards, so it acts on the button in its final
                    // state.
                    case 6:
                        {
                            holder.tvAudioLength.Visibility = ViewStates.Visible;
                            SetVoiceChatNeeds(holder);
                            if (UploadLocalId != 0 && chat.LocalId == UploadLocalId)
                            {
                                UploadLocalId = 0;
                                holder.ivDownload.CallOnClick();
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }

        /// <summary>
        /// Same shared steps as the audio Bind (tags, date header, sender and ticks), then media
        /// setup for images (1) and videos (2). Exceptions are logged and swallowed.
        /// </summary>
        internal void Bind(ChatRoomImageViewHolder holder,int position)
        {
            try
            {
                var chat = chats[position];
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
                        var v = holder.tvDate.Parent as ViewGroup;
                        v.RemoveView(holder.tvDate);
                        v.AddView(holder.tvDate, 0);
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
                        var contact = Contacts.FirstOrDefault(x => x.NewId == chat.FromId);
                        if (contact != null)
                        {
                            holder.tvUser.Text = contact.FullName;
                            holder.ivUser.Tag = Contacts.IndexOf(contact);
                            Utils.SetUserPicture(holder.ivUser, contact);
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
                    holder.cardChat.SetCardBackgroundColor(Color.White);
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
                    holder.cardChat.SetCardBackgroundColor(outgoingBG);
                    if (chat.Sent)
                    {
                        if (chat.IsRead)
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_seen);
                        else
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_sent);
                    }
                    else
                        holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_error);
                }

                switch (chat.ChatType)
                {
                    case 1:
                    case 2:
                        {
                            SetImageChatNeeds(holder, position);
                            if (UploadLocalId != 0 && chat.LocalId == UploadLocalId)
                            {
                                UploadLocalId = 0;
                                holder.ivDownload.CallOnClick();
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }

        /// <summary>
        /// Same shared steps as the other Binds. There is no ChatType switch here, so the file
        /// setup and pending auto-click run for every type that reached the file holder.
        /// </summary>
        internal void Bind(ChatRoomFileViewHolder holder, int position)
        {
            try
            {
                var chat = chats[position];
                holder.ItemView.Tag = chat;
                holder.cardChat.Tag = chat;
                holder.tvTitle.Text = chat.Text ;
                holder.tvTime.Text = chat.Time;
                if (position != 0)
                {
                    if (chats[position - 1].Date != chat.Date)
                    {
                        holder.tvDate.Text = chat.Date;
                        holder.tvDate.Visibility = ViewStates.Visible;
                        var v = holder.tvDate.Parent as ViewGroup;
                        v.RemoveView(holder.tvDate);
                        v.AddView(holder.tvDate, 0);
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
                        var contact = Contacts.FirstOrDefault(x => x.NewId == chat.FromId);
                        if (contact != null)
                        {
                            holder.tvUser.Text = contact.FullName;
                            holder.ivUser.Tag = Contacts.IndexOf(contact);
                            Utils.SetUserPicture(holder.ivUser, contact);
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
                    holder.cardChat.SetCardBackgroundColor(Color.White);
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
                    holder.cardChat.SetCardBackgroundColor(outgoingBG);
                    if (chat.Sent)
                    {
                        if (chat.IsRead)
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_seen);
                        else
                            holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_sent);
                    }
                    else
                        holder.ivStatus.SetImageResource(Resource.Drawable.ic_tick_error);
                }
                SetFileChatNeeds(holder);
                if (UploadLocalId!=0 && chat.LocalId == UploadLocalId)
                {
                    UploadLocalId = 0;
                    holder.ivDownload.CallOnClick();
                }
            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }

        /// <summary>
        /// Reads the message through holder.AdapterPosition rather than a passed position. It
        /// stretches the card to MatchParent and pads 110 on the side away from the bubble, left
        /// for outgoing and right for incoming, so the bubble is narrower than the row.
        /// </summary>
        private void SetVoiceChatNeeds(ChatRoomAudioViewHolder holder)
        {
            int position = holder.AdapterPosition;
            var chat = chats[position];
            holder.seekBar.Thumb.SetMyColorFilter(ChatRoomAccentColor);
            holder.seekBar.Progress = chat.Audio.AudioCurrentPosition / 100;
            holder.llVoice.Visibility = ViewStates.Visible;
            var layoutParams = holder.cardChat.LayoutParameters;
            layoutParams.Width = ViewGroup.LayoutParams.MatchParent;
            holder.cardChat.LayoutParameters = layoutParams;
            if (chat.Incomming)
                holder.llChat.SetPadding(0, 0, 110, 0);
            else
                holder.llChat.SetPadding(110, 0, 0, 0);
            // The title is hidden when there is no text and shown otherwise.
            if (String.IsNullOrEmpty(chat.Text))
            {
                holder.tvTitle.Visibility = ViewStates.Gone;
            }
            else
                holder.tvTitle.Visibility = ViewStates.Visible;
            // While a transfer is running, the label shows the total size from GetFileSizeString.
            // The spinner is shown for sending and the determinate bar for receiving.
            if (chat.Downloading || chat.Sending)
            {
                holder.tvAudioLength.Text = GetFileSizeString(chat);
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
                if (CheckIsDownloaded(chat))
                {
                    // Once downloaded, the duration is read from the local file. For example,
                    // 65,000 ms gives a seek bar max of 650 and the label "1:05", unless playback
                    // has already moved, in which case the current position is shown.
                    long duration = holder.GetOGGDuration(GetFilePath(chat));
                    holder.seekBar.Max = (int)(duration / 100);
                    
                    // A null Audio counts as position 0, so the full duration is shown.
                    if ((chat.Audio?.AudioCurrentPosition??0) >0)
                        holder.tvAudioLength.Text = GetTimeByDuration((chat.Audio.AudioCurrentPosition));
                    else
                        holder.tvAudioLength.Text = GetTimeByDuration(duration);

                    // If this message is the one playing, the shared player's ChatId is synced to
                    // it and the pause icon is shown; otherwise the play icon is shown.
                    if (holder.IsPlaying(chat))
                    {
                        if (audioPlayer.ChatId != chat.ID)
                            audioPlayer.ChatId = chat.ID;
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_pause);
                    }
                    else
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_play); 
                }
                else
                {
                    // Not downloaded and incoming: the duration comes from the model overload of
                    // GetOGGDuration, and the download icon is shown.
                    if (chat.Incomming)
                    {
                        long duration = holder.GetOGGDuration(chat);
                        holder.seekBar.Max = (int)(duration / 100);
                        
                        holder.tvAudioLength.Text = GetTimeByDuration(duration);
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_download);
                    }
                    else //outgoing message
                    {
                        // Outgoing with ID 0 has not reached the server. It shows the upload icon
                        // and returns before the seek bar max and label are set.
                        if (chat.ID == 0)
                        {
                            holder.ivDownload.SetImageResource(Resource.Drawable.ic_upload);
                            return;
                        }
                        
                        long duration = holder.GetOGGDuration(chat);
                        holder.seekBar.Max = (int)(duration / 100);
                        holder.tvAudioLength.Text = GetTimeByDuration(duration);
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_download);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the image or video row's state: transfer in progress, on disk, or remote. While
        /// not on disk, the picture loads from AttachedFile and may use a server thumbnail.
        /// </summary>
        private void SetImageChatNeeds(ChatRoomImageViewHolder holder,int position)
        {
            var chat = chats[position];
            if (String.IsNullOrEmpty(chat.Text))
            {
                holder.tvTitle.Visibility = ViewStates.Gone;
            }
            else
                holder.tvTitle.Visibility = ViewStates.Visible;
            // During a transfer the button becomes a close icon and the bar takes the stored
            // percent. Sending shows "received/total" sizes; receiving leaves the label blank.
            if (chat.Downloading || chat.Sending)
            {
                holder.ivDownload.SetImageResource(Resource.Drawable.ic_close_white);
                holder.valProgress.Progress= chat.Percent;
                if (chat.Sending)
                {
                    holder.tvAudioLength.Text = Utils.GetFileSize(chat.RecivedBytes)+"/"+Utils.GetFileSize(chat.AllBytes); 
                    holder.progress.Visibility = ViewStates.Visible;
                    holder.valProgress.Visibility = ViewStates.Invisible;
                }
                else
                {
                    holder.tvAudioLength.Text = "";
                    holder.progress.Visibility = ViewStates.Invisible;
                    holder.valProgress.Visibility = ViewStates.Visible;
                }
                ShowImage(holder.ivMain, chat.AttachedFile,true);
            }
            else
            {
                holder.progress.Visibility = ViewStates.Invisible;
                holder.valProgress.Visibility = ViewStates.Invisible;
                // On disk: an image hides the button and clears the label. A video shows the play
                // icon and, if the file exists, its duration. Both then render the local file
                // without a thumbnail lookup.
                if (CheckIsDownloaded(chat))
                {
                    holder.progress.Visibility = ViewStates.Invisible;
                    string path;
                    if (chat.ChatType == 1)
                    {
                        holder.ivDownload.Visibility = ViewStates.Gone;
                        holder.tvAudioLength.Text = "";
                    }
                    else if (chat.ChatType == 2)
                    {
                        holder.ivDownload.Visibility = ViewStates.Visible;
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_play);
                        string url = GetFilePath(chat);
                        if (File.Exists(url))
                            holder.tvAudioLength.Text = GetTimeByDuration(holder.GetVideoDuration(url));
                        else
                            holder.tvAudioLength.Text = "";
                    }
                    path = GetFilePath(chat);
                    ShowImage(holder.ivMain, path,false);
                }
                else
                {
                    // The button is made visible here for images and videos.
                    if(chat.ChatType == 1 || chat.ChatType == 2)
                    holder.ivDownload.Visibility = ViewStates.Visible;
                    // Not on disk: the remote picture is shown (trying the thumbnail) and the
                    // label shows the size. Incoming gets the download icon.
                    ShowImage(holder.ivMain, chat.AttachedFile,true);
                    holder.tvAudioLength.Text = GetFileSizeString(chat);
                    if (chat.Incomming)
                    {
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_download);
                    }
                    else
                    {
                        // Outgoing with ID 0 has not reached the server, so it gets the upload
                        // icon.
                        if (chat.ID == 0)
                        {
                            holder.ivDownload.SetImageResource(Resource.Drawable.ic_upload);
                            return;
                        }

                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_download);
                    }
                }
            }
        }

        /// <summary>
        /// Like SetImageChatNeeds, but the picture is a type icon from ShowIconFile, and the
        /// position is read from holder.AdapterPosition.
        /// </summary>
        private void SetFileChatNeeds(ChatRoomFileViewHolder holder)
        {
            int position = holder.AdapterPosition;
            var chat = chats[position];
            if (String.IsNullOrEmpty(chat.Text))
            {
                holder.tvTitle.Visibility = ViewStates.Gone;
            }
            else
                holder.tvTitle.Visibility = ViewStates.Visible;
            if (chat.Downloading || chat.Sending)
            {
                holder.ivDownload.SetImageResource(Resource.Drawable.ic_close_white);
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
                // On disk: the button is made Invisible, which keeps its space, and the label
                // shows the size.
                if (CheckIsDownloaded(chat))
                {
                    ShowIconFile(holder, chat, false);
                    holder.ivDownload.Visibility = ViewStates.Invisible;
                    holder.tvAudioLength.Text = GetFileSizeString(chat);
                }
                else
                {
                    holder.ivDownload.Visibility = ViewStates.Visible;
                    holder.tvAudioLength.Text = GetFileSizeString(chat);
                    if (chat.Incomming)
                    {
                        ShowIconFile(holder, chat, true);
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_download);
                    }
                    else
                    {
                        // An outgoing file with ID 0 has not reached the server. It shows the
                        // upload icon and the icon without the thumbnail lookup.
                        if (chat.ID == 0)
                        {
                            ShowIconFile(holder, chat, false);
                            holder.ivDownload.SetImageResource(Resource.Drawable.ic_upload);
                            return;
                        }

                        ShowIconFile(holder, chat, true);
                        holder.ivDownload.SetImageResource(Resource.Drawable.ic_download);
                    }
                }
            }
        }

        /// <summary>
        /// Formats milliseconds as minutes, a colon and two-digit seconds. TimeUnit truncates, so
        /// 125,000 ms gives 2 minutes and 125 − 120 = 5 seconds, shown as "2:05". Minutes are not
        /// padded or wrapped into hours, so 3,600,000 ms gives "60:00".
        /// </summary>
        public string GetTimeByDuration(long duration)
        {
            StringBuilder sb = new StringBuilder();
            long minutes = TimeUnit.Milliseconds.ToMinutes(duration);
            sb.Append(minutes);
            sb.Append(":");
            var seconds = TimeUnit.Milliseconds.ToSeconds(duration) - minutes * 60;
            sb.Append(seconds.ToString("00"));
            return sb.ToString();
        }

        /// <summary>
        /// ChatType 3 shows the pdf drawable and every other type shows the word drawable. The
        /// drawable ID is passed to ShowImage as the load source.
        /// </summary>
        private void ShowIconFile(ChatRoomFileViewHolder holder, ChatRoomModel model, bool thumbnail)
        {
            if(model.ChatType == 3)
                ShowImage(holder.ivMain, Resource.Drawable.ic_pdf,thumbnail);
            else 
                ShowImage(holder.ivMain, Resource.Drawable.ic_word,thumbnail);
        }

        /// <summary>
        /// Loads a URL, a local path or a drawable ID into the view with Glide. The request options
        /// ask for all disk caching, no animation and no transformation.
        /// </summary>
        private void ShowImage(ImageView ivMain, Java.Lang.Object attachedFile,bool isThumbnail)
        {
            var options = new RequestOptions();
            options.SkipMemoryCache(!options.IsMemoryCacheable);
            options.DiskCacheStrategy_T(DiskCacheStrategy.All);
            options.DontAnimate_T();
            options.DontTransform_T();

            // Thumbnail lookup: the file name is replaced by ".thumbnail/" plus the same name,
            // e.g. .../files/a.jpg becomes .../files/.thumbnail/a.jpg. The thumbnail is used only
            // when GetServerFileSizeByUrl returns more than -1; otherwise the original source is
            // loaded.
            if (isThumbnail)
            {
                string path = attachedFile.ToString();
                string thumbnail = path.Replace(Path.GetFileName(path),".thumbnail/" + Path.GetFileName(path));
                if (Utils.GetServerFileSizeByUrl(thumbnail) > -1)
                    attachedFile = thumbnail;
            }
            
            
            // The request is tied to the chat activity held in Context.
            Glide.With(Context).Load(attachedFile).Apply(options).Into(ivMain);

        }

        /// <summary>
        /// Formats the byte count from GetFileSize with Utils.GetFileSize.
        /// </summary>
        public string GetFileSizeString(ChatRoomModel model)
        {
            return Utils.GetFileSize(GetFileSize(model));
        }

        /// <summary>
        /// Returns the cached AllBytes if it is positive. Otherwise it uses the length of a
        /// non-empty local file, and failing that, the number after the last underscore in the
        /// attachment's file name. Each result is written back to AllBytes.
        /// </summary>
        public long GetFileSize(ChatRoomModel model)
        {
            try
            {
                if (model.AllBytes > 0)
                    return model.AllBytes;

                string path = GetFilePath(model);
                if (File.Exists(path) && (new FileInfo(path).Length > 0))
                {
                    model.AllBytes = new FileInfo(path).Length;
                }
                else
                {
                    // For example, AttachedFile ending in photo_20480.jpg gives the name
                    // photo_20480 and the size 20480. Voice messages (type 6) skip this step. A
                    // parse failure is caught below and AllBytes keeps its value.
                    if (!string.IsNullOrEmpty(model.AttachedFile) &&  model.ChatType != 6)
                    {
                        string filename = Path.GetFileNameWithoutExtension(model.AttachedFile);
                        model.AllBytes = Int64.Parse(filename.Substring(filename.LastIndexOf("_") + 1));
                    }
                }
            }
            catch
            {
                //ignoir
            }
            return model.AllBytes;
        }

        /// <summary>
        /// Returns false when there is no attachment or the message has no server ID (0). Otherwise
        /// it checks whether the file exists at GetFilePath and stores the answer in Downloaded.
        /// </summary>
        public bool CheckIsDownloaded(ChatRoomModel model)
        {
            if (string.IsNullOrEmpty(model.AttachedFile))
                return false;
            if (model.ID == 0)
                return false;
            model.Downloaded = File.Exists(GetFilePath(model));
            return model.Downloaded; 
        }
    }
}
