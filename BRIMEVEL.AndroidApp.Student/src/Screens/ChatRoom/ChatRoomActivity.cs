/*
 * Runs one chat conversation, either with a single user or with a group, keeping its messages in
 * the chats list that the adapter displays by position. OnCreate reads the intent extras and
 * starts two background calls: one fetches the upload setting and one loads the first page of
 * messages. Pending outgoing messages from the local database are then appended to that list.
 * Every send goes through SendMessage, which stores the message locally before posting it, so a
 * failed send can be retried from the context menu. While the screen is resumed, push callbacks
 * trigger ReloadChatAsync, which fetches only messages newer than the highest server id.
 * Attachments picked from the camera, gallery or file manager come back through OnActivityResult,
 * and voice notes come from the AudioRecordView recording callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Newtonsoft.Json;
using Welvozo.MatisseLib;
using BRIMEVEL.AndroidApp.Student.Adapters.Chat;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Helpers.DB_Helper;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.ChatRoom;
using ZXing.Net.Mobile.Android;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using System.Threading;
using Android.Content;
using Android.Net;

namespace BRIMEVEL.AndroidApp.Student.Screens.ChatRoom
{
    /// <summary>
    /// The push-message callback is registered only between OnResume and OnPause. Recording events
    /// come from AudioRecordView, attachment taps come from its options panel, and the
    /// scan-completed callback does nothing.
    /// </summary>
    [Activity(ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = false)]
    public class ChatRoomActivity : BaseActivity, MyFirebaseMessagingService.IChatMessage, AudioRecordView.RecordingListener, IAttachmentOptions, Android.Media.MediaScannerConnection.IOnScanCompletedListener
    {

        //Intent Keys
        public const string CHAT_USER_ID = "BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.CHAT_USER_ID";
        /// <summary>
        /// String id of the peer, used to build the ChatMute and passed on to
        /// ContactInformationActivity. ChatContactsActivity fills it from the contact's Id, while
        /// CHAT_USER_ID gets the contact's NewId.
        /// </summary>
        public const string CODED_CHAT_USER_ID = "BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.CODED_CHAT_USER_ID";
        /// <summary>
        /// The current user's id as sent by ChatContactsActivity. It is used only when
        /// AppConstant.IsAppParent is set: as ParentId when sending and as CodedParentId when
        /// reloading.
        /// </summary>
        public const string CHAT_FROM_USER_ID = "BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.CHAT_FROM_USER_ID";
        /// <summary>
        /// Missing means false. The flag chooses the isGroup query value, the target of an
        /// action-bar tap, whether members are loaded, and which notification id is cleared.
        /// </summary>
        public const string IS_GROUP = "BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.IS_GROUP";
        public const string AVATAR = "BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.AVATAR";
        public const string CHAT_USER_PICTURE = "CHAT_USER_PICTURE";//not used anymore
        /// <summary>
        /// Numeric peer or group id, 0 when the extra is missing. It becomes FromId on every
        /// outgoing model and the tag of the notification cancelled in InitViews.
        /// </summary>
        private long chatUserId;
        private string codedChatUserId;
        private string chatFromUserId;
        /// <summary>
        /// Stays null until the first load in InitRequestsAsync finishes; ReloadChatAsync and the
        /// group action-bar tap both check for that. An index in this list is the adapter position
        /// and also the context-menu item id.
        /// </summary>
        private List<ChatRoomModel> chats;
        /// <summary>
        /// The message whose attachment is being saved. It is held here so that the save can go on
        /// in OnRequestPermissionsResult once the storage permission comes back.
        /// </summary>
        private ChatRoomModel currentChat;
        /// <summary>
        /// MediaStore row created in ShowCamera and passed to the camera as its output.
        /// OnActivityResult reads it back for the camera request code.
        /// </summary>
        Android.Net.Uri cameraUri;
        private AndroidX.RecyclerView.Widget.RecyclerView chatRecycler;
        private ViewGroup mainForm;
        private ProgressBar progressBar;
        private ChatRoomAdapter adapter;
        /// <summary>
        /// Stays false until the first OnResume, so that resume does not reload right after
        /// OnCreate has already started the full load. Every later resume fetches new messages.
        /// </summary>
        private bool loaded;
        private bool IsGroup = false;
        private string title;
        /// <summary>
        /// Group members from GetGroupMembersAsync. It stays null for private chats or while that
        /// call has not succeeded, and it is passed to the adapter and used to spot senders not yet
        /// known.
        /// </summary>
        private List<ContactModel> Contacts;
        private AudioRecordView audioRecordView;
        /// <summary>
        /// Time when recording started, in whole seconds (CurrentTimeMillis / 1000).
        /// OnRecordingCompleted compares it with the stop time.
        /// </summary>
        private long recordingTime;
        private MediaRecorder mediaRecorder;
        private string audioFilePath;
        /// <summary>
        /// Set only by a successful StartRecording and cleared by StopRecording.
        /// OnRecordingCompleted and OnRecordingCanceled do nothing while it is false.
        /// </summary>
        private bool recordingStarted = false;
        private View nodataForm;
        /// <summary>
        /// Local store of outgoing messages. The row id returned by InsertLocalDB becomes the
        /// model's LocalId, and SetSent later records the server id against it.
        /// </summary>
        private ChatLocalDB chatLocalDB;


        /// <summary>
        /// Result codes for OnActivityResult. 101 comes only from the Matisse picker and 102 from
        /// ShowCamera. 103 covers the file chooser, including when the gallery option opens it on
        /// newer Android versions.
        /// </summary>
        private const int REQUEST_CODE_CHOOSE_FROM_GALLERY = 101;
        private const int REQUEST_CODE_CHOOSE_FROM_CAMERA = 102;
        private const int REQUEST_CODE_CHOOSE_FROM_FILEMANAGER = 103;
        /// <summary>
        /// Mute state for this conversation, keyed by the coded id and the group flag. It drives
        /// the menu title and the ivMute icon.
        /// </summary>
        private ChatMute mutter;
        private ImageView ivMute;
        /// <summary>
        /// Stays false until GetGroupMembersAsync reads it from the server. It is passed to
        /// ChatContactsActivity, where it blocks taps that would open a private chat.
        /// </summary>
        private bool blockPrivateChat;


        /// <summary>
        /// The base class gets a bundle built from the intent instead of savedInstanceState, so the
        /// action bar receives the title, subtitle, avatar and image id.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_chatroom);
            // The ids and the group flag are read first because the ChatMute built below needs the
            // coded id and IsGroup.
            chatUserId = Intent.GetLongExtra(CHAT_USER_ID, 0);
            codedChatUserId = Intent.GetStringExtra(CODED_CHAT_USER_ID);
            chatFromUserId = Intent.GetStringExtra(CHAT_FROM_USER_ID);
            IsGroup = Intent.GetBooleanExtra(IS_GROUP, false);

            mutter = new ChatMute(codedChatUserId, IsGroup);


            Bundle bundle = new Bundle();
            title = Intent.GetStringExtra(BaseActivity.ACTIVITY_TITLE);
            bundle.PutString(BaseActivity.ACTIVITY_TITLE, title);
            bundle.PutString(BaseActivity.ACTIVITY_SUBTITLE, Intent.GetStringExtra(BaseActivity.ACTIVITY_SUBTITLE));
            // Group and private chats put the same numeric id under different keys, so the base
            // class can tell which kind of image to show.
            if (IsGroup)
                bundle.PutLong(BaseActivity.CIRCLE_IV_IMAGE_CHAT_GROUP_ID, chatUserId);
            else
                bundle.PutLong(BaseActivity.CIRCLE_IV_IMAGE_SIG_ID, chatUserId);

            bundle.PutBoolean(BaseActivity.ACTIONBAR_CHAT, true);
            var avatar = Intent.GetStringExtra(AVATAR);
            bundle.PutString(BaseActivity.AVATAR, avatar);
            // An action-bar tap then opens the member list for a group or the contact information
            // screen for a private chat.
            ActionBarClickAction = OnActionBarClickAction;
            chatLocalDB = new ChatLocalDB();
            base.OnCreate(bundle);
            // InitWidget runs after base.OnCreate and after mutter exists, because it sets the
            // ivMute visibility from mutter.IsMute().
            InitWidget();
            // Both calls are async void and not awaited. A file picked before the settings arrive
            // is handled with the default uploadImgVideoType of 1.
            GetSettingsAsync();
            InitRequestsAsync();
            // The request is not awaited. If the user denies it, OnRequestPermissionsResult sees
            // the denial for this code and finishes the activity.
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.READ_EXTERNAL_STORAGE_REQUEST_CODE))
                ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.READ_EXTERNAL_STORAGE_REQUEST_CODE);

            gallerySaver = new GallerySaver(this);
        }


        /// <summary>
        /// Server setting for photos and videos: 1 compresses before sending, 2 asks the user each
        /// time, and any other value sends the original file.
        /// </summary>
        private byte uploadImgVideoType = 1;
        /// <summary>
        /// A failed request leaves the default 1 in place. On success the response content is read
        /// as a single byte.
        /// </summary>
        private async void GetSettingsAsync()
        {
            var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.GetChatUploadImgVideoType, RequestTypes.GetData, null);
            if (result.Success)   
                uploadImgVideoType = JsonConvert.DeserializeObject<byte>(result.Content);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // OnPrepareOptionsMenu takes the first item of this menu to be the mute toggle.
            MenuInflater.Inflate(Resource.Menu.chat_room_mnu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Flips the mute state. The ivMute icon changes only when SetMute returns true, so a
            // failed change leaves the icon as it was. Every item still goes on to the base
            // handler.
            if (item.ItemId == Resource.Id.chat_room_mnu_MuteReport)
            {
                bool result;
                if (mutter.IsMute())
                {
                    result = mutter.SetMute(false);
                    if (result)
                        ivMute.Visibility = ViewStates.Invisible;
                }
                else
                {
                    result = mutter.SetMute(true);
                    if (result)
                        ivMute.Visibility = ViewStates.Visible;
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            var item = menu.GetItem(0);
            // The title names the action a tap will take, for example UnMute while the chat is
            // muted.
            item.SetTitle(mutter.IsMute() ? Resource.String.UnMute : Resource.String.Mute);
            return base.OnPrepareOptionsMenu(menu);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Request code 3 is the contact information screen opened from OnActionBarClickAction.
            // It is handled before the Ok check, so the mute icon is refreshed even when that
            // screen is closed with Back.
            if (requestCode == 3)
            {
                ivMute.Visibility = mutter.IsMute() ? ViewStates.Visible : ViewStates.Invisible;
            }

            // Every pick below needs Ok; a cancelled picker or camera sends nothing.
            if (resultCode != Android.App.Result.Ok)
                return;

            Android.Net.Uri uri = null;
            if (requestCode == REQUEST_CODE_CHOOSE_FROM_GALLERY || requestCode == REQUEST_CODE_CHOOSE_FROM_CAMERA)
            {
                if (requestCode == REQUEST_CODE_CHOOSE_FROM_GALLERY)
                {
                    // OnAttachmentClick opens Matisse only up to Android P (API 28). On newer
                    // versions the picked uri comes from the result intent.
                    if (((int)Build.VERSION.SdkInt) <= 28)
                    {
                        var mResult = Matisse.ObtainResult(data);
                        if (mResult.Count != 1)//required
                            return;
                        uri = mResult[0];
                    }
                    else
                    {
                        uri = data.Data;//در اندروید 29 و بالاتر
                    }
                }
                else if (requestCode == REQUEST_CODE_CHOOSE_FROM_CAMERA)
                {
                    // The camera saves the photo to the uri given as ExtraOutput, so the uri kept
                    // by ShowCamera is used here and data is not read.
                    uri = cameraUri;
                }
            }
            else if (requestCode == REQUEST_CODE_CHOOSE_FROM_FILEMANAGER)
            {
                uri = data.Data;
            }

            if (uri != null)
            {
                // Turns the content uri into a file path. An empty path or a path with no file
                // behind it stops the send and shows an error.
                var fileUrl = FileManager.GetFilePathFromActivityResultForUpload(this, uri);

                if (string.IsNullOrEmpty(fileUrl))
                {
                    var handler = new Handler(Looper.MainLooper);
                    // The alert is posted to the main looper 133 ms later instead of being shown
                    // at once.
                    handler.PostDelayed(() => { Utils.ShowAlert(this, GetString(Resource.String.Invalid_FilePath), Android.SweetAlerts.InteractiveAlertStyle.Error); }, 133);
                    return;
                }
                else if (!System.IO.File.Exists(fileUrl))
                {
                    var handler = new Handler(Looper.MainLooper);
                    handler.PostDelayed(() => { Utils.ShowAlert(this, "Invalid file", Android.SweetAlerts.InteractiveAlertStyle.Error); }, 133);
                    return;
                }

                // Photos and videos go through the compression choice and every other file is sent
                // as it is. Only camera photos pass deleteSrc as true to the compressor.
                if (FileManager.GetFileTypeByName(fileUrl) == FileManager.FileTypes.Image)
                    SendImage(fileUrl, requestCode == REQUEST_CODE_CHOOSE_FROM_CAMERA);
                else if (FileManager.GetFileTypeByName(fileUrl) == FileManager.FileTypes.Video)
                    SendVideo(fileUrl);
                else
                    SendMessage("", fileUrl);
            }

        }
        /// <summary>
        /// doType records the user's answer. 0 means nothing has been asked yet, 1 means compress,
        /// and 3 means send the original. For example, with uploadImgVideoType 2 and doType 0 a
        /// dialog opens; Yes calls back with 1 and takes the first branch, while No calls back with
        /// 3, which matches neither condition and reaches the plain SendMessage.
        /// </summary>
        private void SendImage(string fileUrl, bool deleteSrc, byte doType = 0)
        {
            if (uploadImgVideoType == 1 || doType == 1)
            {
                var progress = Utils.Alert.ProgressDialog(this);
                // When compression finishes, the callback closes the progress dialog and sends the
                // compressed file instead of the source.
                var myCompress = new MyCompressImage(this, new Action<string>((newPath) => { progress?.Dispose(); SendMessage("", newPath); }));
                // The output goes into a "compressed" folder next to the source; for example
                // /x/y/a.jpg gives the folder /x/y/compressed.
                var destinationFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fileUrl), "compressed");
                FileManager.CreateDirectory(destinationFile);
                // The compressor takes string arguments, so the delete flag is passed as the text
                // "true" or "false".
                myCompress.Execute(fileUrl, destinationFile, deleteSrc ? "true" : "false");
            }
            else if (uploadImgVideoType == 2 && doType == 0)
            {
                var title = GetString(Resource.String.uploadImgVideoType_title);
                var message = GetString(Resource.String.uploadImgVideoType_message);

                Android.SweetAlerts.InteractiveActionButton[] buttons = new Android.SweetAlerts.InteractiveActionButton[]
               {
                    new Android.SweetAlerts.InteractiveActionButton()
                    {
                        Title = GetString(Resource.String.uploadImgVideoType_option1),
                        Action = () =>
                        {
                            // The answer goes back into this method with doType 1, so the compress
                            // branch runs even though uploadImgVideoType is still 2.
                            SendImage(fileUrl, deleteSrc, 1);
                            return true;
                        }
                    },
                    new Android.SweetAlerts.InteractiveActionButton()
                    {
                        Title = GetString(Resource.String.No),
                        Action = () =>
                        {
                            // doType 3 matches neither the compress test nor the ask test, so the
                            // file is sent uncompressed.
                            SendImage(fileUrl, deleteSrc, 3);
                            return true;
                        }
                    },
               };

                Utils.Alert.ShowAlert(this, title, message, Android.SweetAlerts.InteractiveAlertStyle.Info, buttons[0], buttons[1]);
            }
            else
                SendMessage("", fileUrl);
        }

        /// <summary>
        /// Follows the same three-way choice as SendImage, with the same doType values, but the
        /// video compressor is given no delete flag.
        /// </summary>
        private void SendVideo(string fileUrl, byte doType = 0)
        {
            if (uploadImgVideoType == 1 || doType == 1)
            {
                var progress = Utils.Alert.ProgressDialog(this);
                var myCompress = new MyCompressVideo(this, new Action<string>((newPath) => { progress?.Dispose(); SendMessage("", newPath); }));
                var destinationFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(fileUrl), "compressed");
                FileManager.CreateDirectory(destinationFile);
                myCompress.Execute(fileUrl, destinationFile);
            }
            else if (uploadImgVideoType == 2 && doType == 0)
            {
                var title = GetString(Resource.String.uploadOnlyVideoType_title);
                var message = GetString(Resource.String.uploadOnlyVideoType_message);

                Android.SweetAlerts.InteractiveActionButton[] buttons = new Android.SweetAlerts.InteractiveActionButton[]
               {
                    new Android.SweetAlerts.InteractiveActionButton()
                    {
                        Title = GetString(Resource.String.uploadImgVideoType_option1),
                        Action = () =>
                        {
                            SendVideo(fileUrl, 1);
                            return true;
                        }
                    },
                    new Android.SweetAlerts.InteractiveActionButton()
                    {
                        Title = GetString(Resource.String.No),
                        Action = () =>
                        {
                            SendVideo(fileUrl, 3);
                            return true;
                        }
                    },
               };

                Utils.Alert.ShowAlert(this, title, message, Android.SweetAlerts.InteractiveAlertStyle.Info, buttons[0], buttons[1]);
            }
            else
                SendMessage("", fileUrl);
        }

        /// <summary>
        /// Every item gets the message's position in chats as its id, which OnContextItemSelected
        /// uses to find the message again. Items are told apart by title because their ids are all
        /// the same.
        /// </summary>
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);
            // The adapter's row view carries the message as its Tag. A view whose tag is not found
            // in chats gives -1 and no menu items.
            var item = v.Tag as ChatRoomModel;
            var position = chats.IndexOf(item);

            if (position == -1)
                return;

            // Retransmission is offered only for outgoing messages that are marked as failed and
            // not yet sent, which includes the local rows added by GetLocalChats.
            if (!item.Incomming && item.ErrorSend && !item.Sent)//fail send
                menu.Add(0, position, 0, GetString(Resource.String.Retransmission));

            if (!string.IsNullOrEmpty(item.Text))//text
                menu.Add(0, position, 0, GetString(Resource.String.Copy));
            if (!item.Incomming)
                menu.Add(0, position, 0, GetString(Resource.String.Deletemessage));
            // Only downloaded attachments can be saved. A video gets both save options, a photo
            // only Save_To_Gallery, and any other file only Save_To_Downloads.
            if (item.ChatType != 0 && item.Downloaded)
            {
                var type = (FileManager.FileTypes)item.ChatType;
                if (type == FileManager.FileTypes.Image || type == FileManager.FileTypes.Video)
                    menu.Add(0, position, 0, GetString(Resource.String.Save_To_Gallery));

                if (type != FileManager.FileTypes.Image)
                    menu.Add(0, position, 0, GetString(Resource.String.Save_To_Downloads));
            }
        }

        /// <summary>
        /// Results are matched by request code. Storage denial closes the screen, code 26 continues
        /// a pending save, and all other codes go to the shared handlers.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Only the first result is checked; an empty result array does not finish the
            // activity.
            if (requestCode == ReadExternalStoragePermission.READ_EXTERNAL_STORAGE_REQUEST_CODE && grantResults.Length > 0 && grantResults[0] == Permission.Denied)
                Finish();
            else if (requestCode == WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_GALLERY_CODE)
            {
                // Repeats the save that OnContextItemSelected could not finish, using the
                // currentChat and saveType it stored.
                if (grantResults.Any() && grantResults[0] == Permission.Granted)
                {
                    var path = chatLocalDB.AttachedFileByServerId(currentChat.ID)?.AttachedFile;
                    gallerySaver.SetFilePath(path);
                    gallerySaver.SaveToGallery((FileManager.FileTypes)currentChat.ChatType, saveType);
                }
            }
            else
            {
                // Both handlers are given the result so that awaited requests from either helper
                // can complete. The media folders are then created, since storage access may just
                // have been granted.
                PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                ReadExternalStoragePermission.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                CreateDirectories();

                // For this code ShowCamera runs again. It checks every camera permission itself
                // and opens the camera only if all are granted.
                if (requestCode == 413)
                    ShowCamera();
            }
        }

        /// <summary>
        /// One folder is created for each kind of media the adapter keeps: audio, video, images and
        /// other files.
        /// </summary>
        private void CreateDirectories()
        {
            FileManager.CreateDirectory(ChatRoomAdapter.AudioFilesDir);
            FileManager.CreateDirectory(ChatRoomAdapter.VideoFilesDir);
            FileManager.CreateDirectory(ChatRoomAdapter.ImageFilesDir);
            FileManager.CreateDirectory(ChatRoomAdapter.FilesDir);
        }

        /// <summary>
        /// Set just before the permission check in OnContextItemSelected, so that a delayed
        /// permission result saves to the place the user chose.
        /// </summary>
        private SaveTypes saveType = SaveTypes.Downloads;
        public override bool OnContextItemSelected(IMenuItem item)
        {
            // The item id is the position set in OnCreateContextMenu.
            var chat = chats[item.ItemId];
            // Titles are compared with the same localized strings used when the menu was built.
            if (item.TitleFormatted.ToString() == GetString(Resource.String.Copy))
            {
                var clipboard = (ClipboardManager)GetSystemService(Context.ClipboardService);
                // The message text is used both as the clip label and as the copied text.
                var clip = ClipData.NewPlainText(chat.Text, chat.Text);
                clipboard.PrimaryClip = clip;
                Utils.ToastShow(this, Resource.String.Copied);
            }
            else if (item.TitleFormatted.ToString() == GetString(Resource.String.Deletemessage))
            {
                var title = GetString(Resource.String.ChatDeleteTitle);
                var message = IsGroup ? GetString(Resource.String.ChatDeleteMessage3) : GetString(Resource.String.ChatDeleteMessage);

                Android.SweetAlerts.InteractiveActionButton[] buttons = new Android.SweetAlerts.InteractiveActionButton[]
                {
                    new Android.SweetAlerts.InteractiveActionButton()
                    {
                        // The confirm button reuses the option1 title. The second button has no
                        // action, so it only closes the dialog.
                        Title = GetString(Resource.String.uploadImgVideoType_option1),
                        Action = () =>
                        {
                            DeleteMessageAsync(chat);
                            return true;
                        }
                    },
                    new Android.SweetAlerts.InteractiveActionButton()
                    {
                        Title = GetString(Resource.String.No)
                    },
                };

                Utils.Alert.ShowAlert(this, title, message, Android.SweetAlerts.InteractiveAlertStyle.Error, buttons[0], buttons[1]);
            }
            else if (item.TitleFormatted.ToString() == GetString(Resource.String.Retransmission))
            {
                // Passing the old LocalId makes SendMessage skip the new local row and post the
                // text again, updating the existing message in place.
                SendMessage(chat.Text, chat.AttachedFile, chat.LocalId);
            }
            else if (item.TitleFormatted.ToString() == GetString(Resource.String.Save_To_Gallery) || item.TitleFormatted.ToString() == GetString(Resource.String.Save_To_Downloads))
            {
                if (item.TitleFormatted.ToString() == GetString(Resource.String.Save_To_Gallery))
                    saveType = SaveTypes.Gallery;
                else
                    saveType = SaveTypes.Downloads;

                // currentChat is stored first because, if permission has to be requested, the save
                // finishes later in OnRequestPermissionsResult.
                currentChat = chat;
                if (checkPermissionWRITE_EXTERNAL_STORAGE(this, WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_GALLERY_CODE))
                {
                    // The file path comes from the local row matched by the server id. The path is
                    // null when there is no such row.
                    var path = chatLocalDB.AttachedFileByServerId(currentChat.ID)?.AttachedFile;
                    gallerySaver.SetFilePath(path);
                    gallerySaver.SaveToGallery((FileManager.FileTypes)currentChat.ChatType, saveType);
                }
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Removes the message from the local store, the list and the adapter, in that order, using
        /// the index it had before removal.
        /// </summary>
        internal void RemoveChat(ChatRoomModel chat)
        {
            int index = chats.IndexOf(chat);
            chatLocalDB.Delete(chat.LocalId);
            chats.RemoveAt(index);
            adapter.NotifyItemRemoved(index);
        }

        /// <summary>
        /// The local copy is removed first and the list entry last, whatever the server answers. A
        /// message that never got a server id is deleted on this device only.
        /// </summary>
        private async void DeleteMessageAsync(ChatRoomModel chat)
        {
            if (chat.LocalId > 0)
                chatLocalDB.Delete(chat.LocalId);

            // Only messages with a server id (ID > 0) are deleted on the server.
            if (chat.ID > 0)
            {
                var progress = Utils.Alert.ProgressDialog(this);
                var url = $"Api/Student/DeleteMessage/?id={chat.ID}";
                var response = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null);
                if (response.Success)
                {
                    // For any message that is not plain text (ChatType not 0), the downloaded file
                    // is deleted once the server call succeeds.
                    if (chat.ChatType != 0)
                    {
                        var filePath = adapter.GetFilePath(chat);
                        FileManager.DeleteFile(filePath);
                    }

                    // A successful call can still report failure in its body; that message is
                    // shown as a toast.
                    var result = JsonConvert.DeserializeObject<DataBaseResult>(response.Content);
                    if (!result.Result)
                        Utils.ToastShow(this, result.Message, true);
                }
                else
                    Utils.ToastShow(this, response.Message, true);

                progress.Dispose();
            }

            // The index is taken before removal because the adapter must be told which position
            // disappeared.
            int index = chats.IndexOf(chat);
            chats.Remove(chat);
            RunOnUiThread(() =>
            {
                try
                {
                    adapter?.NotifyItemRemoved(index);
                }
                catch { }
            });
        }

        /// <summary>
        /// For a group, opens the member list with the group id and the block flag. For a private
        /// chat, opens contact information for a result (code 3), so that OnActivityResult can
        /// refresh the mute icon.
        /// </summary>
        private void OnActionBarClickAction()
        {
            if (IsGroup)
            {
                // chats is still null before the first load finishes; a toast is shown then
                // instead of the member list.
                if (chats == null)
                {
                    Utils.ToastShow(this, Resource.String.ThereNoUserInGroup, true);
                    return;
                }

                Intent intent = new Intent(this, typeof(ChatContactsActivity));
                intent.PutExtra(ChatContactsActivity.GROUP_ID, chatUserId);
                var titleBuilder = GetString(Resource.String.Information) + " " + title;
                intent.PutExtra(ACTIVITY_TITLE, titleBuilder);
                intent.PutExtra(ChatContactsActivity.BLOCK_PRIVATE_CHAT, blockPrivateChat);
                StartActivity(intent);
            }
            else
            {
                Intent intent = new Intent(this, typeof(ContactInformationActivity));
                var titleBuilder = GetString(Resource.String.Information) + " " + title;
                intent.PutExtra(ACTIVITY_TITLE, titleBuilder);
                intent.PutExtra(CHAT_USER_ID, chatUserId);
                intent.PutExtra(CODED_CHAT_USER_ID, codedChatUserId);
                intent.PutExtra(IS_GROUP, IsGroup);
                intent.PutExtra("NameContent", title);
                StartActivityForResult(intent, 3);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Registers this screen to receive incoming push messages while it is visible; OnPause
            // clears the registration.
            MyFirebaseMessagingService.iChatMessage = this;

            // The first resume, right after OnCreate, only sets the flag. Each later resume
            // fetches messages that arrived while the screen was away.
            if (loaded)
                ReloadChatAsync();
            else
                loaded = true;
        }

        protected override void OnPause()
        {
            base.OnPause();
            MyFirebaseMessagingService.iChatMessage = null;
        }
        /// <summary>
        /// Full load, also run again by OnInternetConnected, which replaces chats and builds a new
        /// adapter.
        /// </summary>
        private async void InitRequestsAsync()
        {
            // Members are awaited first so that Contacts and blockPrivateChat are set before the
            // adapter is created.
            if (IsGroup)
                await GetGroupMembersAsync();

            var url = $"Api/Student/GetLimitedMessages/?fromId={chatUserId}&isGroup={IsGroup}";
            var response = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null);

            if (response.Success)
            {
                chats = JsonConvert.DeserializeObject<List<ChatRoomModel>>(response.Content);

                // A failed request or a null body leaves an empty list, so later code can add to
                // chats without a null check. A null body also skips the local pending messages.
                if (chats == null)
                    chats = new List<ChatRoomModel>();
                else
                { 
                    chats.ForEach(x =>
                    {
                        x.IsGroup = IsGroup;
                    });
                    // Pending local messages are added after the server messages, so they appear
                    // at the end of the list.
                    var _localChats = GetLocalChats();
                    if (_localChats != null)
                        chats.AddRange(_localChats);
                }
            }
            else
                chats = new List<ChatRoomModel>();


            // The adapter is built on the UI thread once chats has been filled.
            RunOnUiThread(() => { InitViews(); });
        }
        /// <summary>
        /// setTitle is false when ReloadChatAsync refetches members, so the subtitle set by the
        /// first load is kept. A null result or a null contact list changes nothing.
        /// </summary>
        private async Task GetGroupMembersAsync(bool setTitle = true)
        {
            var url = $"Api/Student/GetContactsOfGroupHasMessage/?GroupId={chatUserId}";
            var response = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null);
            if (response.Success)
            {
                var result = JsonConvert.DeserializeObject<ChatModel>(response.Content);

                if (result == null || result.Contacts == null)
                    return;

                blockPrivateChat = result.BlockPrivateChat;
                if (setTitle)
                {
                    // The subtitle is the member count, a space and the word for member; with 12
                    // contacts it reads "12 " followed by that string.
                    var subTitleBuilder = new System.Text.StringBuilder();
                    subTitleBuilder.Append(result.Contacts.Count);
                    subTitleBuilder.Append(" ");
                    subTitleBuilder.Append(this.GetString(Resource.String.member));
                    SetSubtitle(subTitleBuilder.ToString());
                }
                Contacts = result.Contacts;
            }
        }

        /// <summary>
        /// Fetches only messages newer than those already held. It returns at once if the first
        /// load has not filled chats yet.
        /// </summary>
        private async void ReloadChatAsync()
        {
            if (chats == null)
                return;
            long lastId = 0;
            // Local pending messages have ID 0, so the highest id comes from the server messages.
            // For example, ids 5, 9 and 0 give LastId 9.
            if (chats.Any())
                lastId = chats.Max(x => x.ID);

            string url;
            // In the parent app the request also names the parent through chatFromUserId.
            if (AppConstant.IsAppParent)
                url = $"Api/Student/GetMessagesForParentNew/?fromId={chatUserId}&CodedParentId={chatFromUserId}&isGroup={IsGroup}&LastId={lastId}";
            else
                url = $"Api/Student/GetMessages/?fromId={chatUserId}&isGroup={IsGroup}&LastId={lastId}";

            var response = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null);
            List<ChatRoomModel> receivedChat = null;
            if (response.Success)
                receivedChat = JsonConvert.DeserializeObject<List<ChatRoomModel>>(response.Content);

            if (receivedChat != null)
            {
                receivedChat.ForEach(x =>
                {
                    x.IsGroup = IsGroup;
                });
                chats.AddRange(receivedChat);
                // With LastId 0 no server message is held yet, so pending local messages are added
                // too. GetLocalChats leaves out any already in the list.
                if (lastId == 0)//در ابتدا که برنامه بجز چت مورد نظر بسته شده است، چت هایی که هنوز ارسال نشده باشند ممکن است باشند
                {
                    var _localChats = GetLocalChats();
                    if (_localChats != null)
                        chats.AddRange(_localChats);
                }
                if (receivedChat.Any())
                {
                    //بررسی اینکه در گروه مخاطب دیگری که قبلا لیست مخاطبان بارگیری شده است  اضافه شده باشد که در این حالت آن را به روز می کنیم
                    var contactsChanged = false;
                    // If any message in the list comes from someone not in Contacts, the member
                    // list is fetched again and passed to the adapter, so the new sender can be
                    // shown.
                    if (IsGroup && Contacts != null && chats.Any(x => !Contacts.Any(y => y.NewId == x.FromId)))
                    {
                        await GetGroupMembersAsync(false);
                        contactsChanged = true;
                    }

                    RunOnUiThread(() =>
                   {
                       try
                       {
                           if (adapter != null)
                           {
                               if (contactsChanged)
                                   adapter.Contacts = Contacts;
                               adapter.NotifyDataSetChanged();
                               // Scrolls to the newest message, which is at the end of chats.
                               chatRecycler.SmoothScrollToPosition(chats.Count - 1);
                           }
                       }
                       catch (System.Exception ex)
                       {
                           ErrorManager.AddLog(ex);
                       }
                   });
                }
            }
        }

        /// <summary>
        /// Pending messages for this peer and group flag are turned into display models. ErrorSend
        /// is set so that each one shows as failed and offers Retransmission.
        /// </summary>
        private IEnumerable<ChatRoomModel> GetLocalChats()
        {
            var unsendChats = chatLocalDB.GetUnsendChats(chatUserId, IsGroup);
            if (unsendChats == null)
                return null;

            // Skips rows already in the list; a LocalId of 0 never matches, so messages from the
            // server do not hide local rows.
            unsendChats = unsendChats.Where(x => !chats.Any(y => y.LocalId != 0 && y.LocalId == x.Id)).ToList();
            // FromId is always this conversation's id, and AllBytes is the file size or 0 when the
            // attachment file is missing.
            return unsendChats.Select(x => new ChatRoomModel()
            {
                AttachedFile = x.AttachedFile,
                Text = x.Text,
                LocalId = x.Id,
                Time = x.Time,
                Date = x.Date,
                ChatType = x.ChatType,
                FromId = chatUserId,
                ErrorSend = true,
                AllBytes = System.IO.File.Exists(x.AttachedFile) ? new Java.IO.File(x.AttachedFile).Length() : 0,
                IsGroup = x.IsGroup
            });
        }

        /// <summary>
        /// AudioRecordView builds the input bar inside the activity frame and inflates
        /// chat_room_container. The list, progress bar and empty-data views are looked up in that
        /// container, and ivMute in the activity itself.
        /// </summary>
        private void InitWidget()
        {
            audioRecordView = new AudioRecordView();
            audioRecordView.InitView((FrameLayout)FindViewById(Resource.Id.activity_chatroom_container));
            View container = audioRecordView.SetContainerView(Resource.Layout.chat_room_container);
            audioRecordView.SetRecordingListener(this);

            progressBar = container.FindViewById<ProgressBar>(Resource.Id.bodyHumanease_pb);
            mainForm = container.FindViewById<LinearLayout>(Resource.Id.container_LL);
            nodataForm = container.FindViewById(Resource.Id.NoDataForm);
            ivMute = FindViewById<ImageView>(Resource.Id.ivMute);
            ivMute.Visibility = mutter.IsMute() ? ViewStates.Visible : ViewStates.Invisible;

            chatRecycler = container.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.border_header_recycler);

            var layoutManager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(this, AndroidX.RecyclerView.Widget.LinearLayoutManager.Vertical, false);
            // StackFromEnd makes the list start at the bottom, where the newest message is.
            layoutManager.StackFromEnd = true;
            chatRecycler.SetLayoutManager(layoutManager);
            chatRecycler.HasFixedSize = true;

            SetListener();

            audioRecordView.GetMessageView().RequestFocus();
            // Taps on attachment options come back to OnAttachmentClick, since this activity is
            // passed as the handler.
            audioRecordView.SetAttachmentOptions(AttachmentOption.DefaultList(this), this);
            audioRecordView.RemoveAttachmentOptionAnimation(false);
        }

        private void SetListener()
        {
            // The emoji and camera buttons only close the attachment panel here.
            audioRecordView.GetEmojiView().Click += (a, c) =>
            {
                audioRecordView.HideAttachmentOptionView();
            };
            audioRecordView.GetCameraView().Click += (a, c) =>
            {
                audioRecordView.HideAttachmentOptionView();
            };

            audioRecordView.GetSendView().Click += (a, c) =>
            {
                // The box is cleared before sending. A message that is empty or only spaces is
                // then dropped by SendMessage.
                var text = audioRecordView.GetMessageView().Text.Trim();
                audioRecordView.GetMessageView().Text = "";
                SendMessage(text);
            };
        }

        /// <summary>
        /// Used for text, attachments, voice notes and retries. A new message is saved to the local
        /// store and added to chats before anything is posted; a retry passes its old LocalId and
        /// reuses the message already in the list. Either way the server's reply marks that message
        /// as sent or failed.
        /// </summary>
        public void SendMessage(string message, string attachedFile = null, long OldLocalId = 0, string path = null, bool isVoice = false)
        {
            try
            {
                // Nothing is sent unless there is some text or a file.
                if (string.IsNullOrWhiteSpace(message) && string.IsNullOrEmpty(attachedFile))
                    return;

                DateTime dt = DateTime.Now;
                // Time is two-digit hour and minute, so 9:05 becomes "09:05". Voice notes get
                // ChatType 6; any other type comes from the file.
                var chatItem = new ChatRoomModel()
                {
                    Text = message,
                    Incomming = false,
                    Time = dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00"),
                    Date = dt.ToShamsi(),
                    ChatType = isVoice ? 6 : FileManager.GetChatType(attachedFile),
                    AttachedFile = attachedFile,
                    FromId = chatUserId,
                    AllBytes = System.IO.File.Exists(attachedFile) ? new Java.IO.File(attachedFile).Length() : 0,
                    IsGroup = IsGroup,
                    IsVoice = isVoice
                };

                // Body for the SendMessage endpoint. ParentId is filled only in the parent app,
                // and Filename is just the file name without its folder.
                var obj = new
                {
                    ToId = chatUserId,
                    IsVoice = isVoice,
                    EncryptedId = true,
                    Message = message,
                    ParentId = AppConstant.IsAppParent ? chatFromUserId : "",
                    IsGroup = IsGroup,
                    Filename = System.IO.Path.GetFileName(attachedFile)// use EXT type to get from FileType
                };

                var localId = 0L;
                // Only a first send creates a local row. The message is added to chats only when
                // the insert returns an id above 0.
                if (OldLocalId == 0)
                {
                    localId = chatLocalDB.InsertLocalDB(chatItem);

                    if (localId > 0)
                    {
                        chatItem.LocalId = localId;
                        chats.Add(chatItem);
                    }
                }

                // When the insert fails the message is marked as failed and nothing is posted.
                // With localId still 0, it is not inserted into the adapter either.
                if (localId == 0 && OldLocalId == 0)//database error
                    chatItem.ErrorSend = true;
                else
                {
                    chatItem.LocalId = localId == 0 ? OldLocalId : localId;
                    // This method posts plain text and retries only. A new attachment is not
                    // posted here; its only hand-off is the UploadLocalId set below.
                    if (chatItem.ChatType == 0 || OldLocalId != 0)//message or not uploaded
                    {
                        // The reply is handled in a continuation rather than awaited, so this
                        // method returns at once. The message is found again by LocalId when the
                        // reply arrives.
                        HttpClientHelper.RequestWebApiAsync(this, AppConstant.SendMessage, RequestTypes.SendDataByDynamic, obj).ContinueWith(async response =>
                        {
                            try
                            {
                                var id = 0L;
                                var result = await response;
                                if (result.Success)
                                    id = JsonConvert.DeserializeObject<long>(result.Content);

                                // The server answers with the new message id. Any failure, or a
                                // reply that does not parse to an id above 0, ends in the error
                                // branch.
                                if (id > 0)
                                {
                                    ChatRoomModel chat = null;
                                    try
                                    {
                                        // Single throws when no message, or more than one, has
                                        // this LocalId. The catch then leaves chat null and the
                                        // row is not refreshed.
                                        chat = chats.Single(x => x.LocalId == chatItem.LocalId);
                                        chat.Downloading = false;
                                        chat.Sending = false;
                                        chat.ID = id;
                                        chat.Sent = true;
                                        if (chat.Thumbnail != null)
                                        {
                                            // A pending thumbnail is uploaded once, with the path
                                            // argument, and then cleared.
                                            Utils.Upload(this, chat.Thumbnail, path);
                                            chat.Thumbnail = null;
                                        }
                                    }
                                    catch { }
                                    // The local row is marked as sent with the server id even when
                                    // the message was not found in the list.
                                    chatLocalDB.SetSent(chatItem.LocalId, id);
                                    if (chat != null)
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            try
                                            {
                                                adapter?.NotifyItemChanged(chats.IndexOf(chat));
                                            }
                                            catch { }
                                        });
                                    }
                                }
                                else
                                {
                                    // The server's message is shown when there is one; otherwise a
                                    // general send error is shown. The message is then marked as
                                    // failed so that Retransmission is offered.
                                    Utils.ToastShow(this, string.IsNullOrEmpty(result.Message) ? GetString(Resource.String.SendMessageError) : result.Message, true);
                                    ChatRoomModel chat = null;
                                    try
                                    {
                                        chat = chats.Single(x => x.LocalId == chatItem.LocalId);
                                        chat.Downloading = false;
                                        chat.Sending = false;
                                        chat.ErrorSend = true;
                                    }
                                    catch { }

                                    if (chat != null)
                                    {
                                        RunOnUiThread(() =>
                                        {
                                            try
                                            {
                                                adapter?.NotifyItemChanged(chats.IndexOf(chat));
                                            }
                                            catch { }
                                        });
                                    }
                                }
                            }
                            catch (Java.Lang.Exception ex)
                            {
                                ErrorManager.AddLog(ex);
                            }
                            catch (System.Exception ex)
                            {
                                ErrorManager.AddLog(ex);
                            }
                        });
                    }
                }

                // Only a first send that got a local row adds a new adapter row. A retry changes
                // an existing row instead.
                if (OldLocalId == 0 && localId != 0)
                {
                    ChatRoomModel chat = null;
                    try
                    {
                        chat = chats.Single(x => x.LocalId == chatItem.LocalId);
                    }
                    catch { }

                    if (chat != null)
                    {
                        // The adapter is told which message was just added through its local id.
                        adapter.UploadLocalId = chatItem.LocalId;
                        RunOnUiThread(() =>
                        {
                            try
                            {
                                if (adapter != null)
                                {
                                    var insertPos = chats.IndexOf(chat);
                                    adapter.NotifyItemInserted(insertPos);
                                    chatRecycler.SmoothScrollToPosition(insertPos);
                                }
                            }
                            catch
                            {

                            }
                        });
                    }
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// The adapter is set to null after disposal, so UI callbacks that check adapter?. do
        /// nothing once the screen is gone.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                adapter?.Dispose();
                adapter = null;
            }
            catch (Java.Lang.Exception)
            {
            }
            catch (System.Exception)
            {
            }

            base.OnDestroy();
        }

        private void InitViews()
        {
            try
            {
                // The adapter gets the chats list, the group flag and the members loaded so far.
                // Later list changes are reported to it by position.
                adapter = new ChatRoomAdapter(this, chats, IsGroup, Contacts);
                // Once the list is shown, the notification tagged with this chat's id is
                // cancelled, using id 1001 for groups and 1 for private chats.
                chatRecycler.SetAdapter(adapter);

                //cleare notification
                ((NotificationManager)GetSystemService(NotificationService)).Cancel(chatUserId.ToString(), IsGroup ? 1001 : 1);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public override void GotToOffLineMode()
        {
            // Pending requests are cancelled and the main form is hidden behind the progress bar
            // until OnInternetConnected runs the full load again.
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }

        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }

        /// <summary>
        /// Returns false when the message belongs to another conversation. The id must match and so
        /// must the group flag: with a private chat with 42 open, a message from group 42 only
        /// plays a sound here. A match triggers an incremental reload and returns true.
        /// </summary>
        public bool OnMessageRecived(long from, string message, long id, bool isGroup)//false means it didn't catch
        {
            try
            {
                if (chatUserId != from || (chatUserId == from && isGroup != this.IsGroup))
                {
                    MyNotifications notif = new MyNotifications(this);
                    notif.PlaySound();
                    return false;
                }

                ReloadChatAsync();
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

            return true;
        }

        /// <summary>
        /// Finds the message by its server id. A read receipt refreshes its row, and a delete
        /// removes it from the list at the position it had.
        /// </summary>
        public void OnMessageReadedOrDeleted(long id, bool read)
        {
            var chat = chats.FirstOrDefault(x => x.ID == id);
            if (chat != null)
            {
                if (read)
                {
                    chat.IsRead = true;
                    RunOnUiThread(() =>
                    {
                        try
                        {
                            adapter?.NotifyItemChanged(chats.IndexOf(chat));
                        }
                        catch { }
                    });
                }
                else//Deleted
                {
                    var position = chats.IndexOf(chat);
                    chats.Remove(chat);
                    RunOnUiThread(() =>
                    {
                        try
                        {
                            adapter?.NotifyItemRemoved(position);
                        }
                        catch { }
                    });
                }
            }
        }

        /// <summary>
        /// When the permission is missing, it is requested and this press records nothing; the user
        /// has to start recording again.
        /// </summary>
        public void OnRecordingStarted()
        {
            try
            {
                if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.RECORD_AUDIO_READ_EXTERNAL_STORAGE_REQUEST_CODE))
                {
                    ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.RECORD_AUDIO_READ_EXTERNAL_STORAGE_REQUEST_CODE);
                    return;
                }

                FileManager.CreateDirectory(ChatRoomAdapter.AudioFilesDir);
                // Each note gets a new file named after the current tick count, for example
                // AudioFilesDir/<ticks>.mp4.
                audioFilePath = new System.Text.StringBuilder(ChatRoomAdapter.AudioFilesDir).Append("/").Append(DateTime.Now.Ticks).Append(".mp4").ToString();

                // AAC audio in an MPEG-4 container, at 44100 Hz and 128000 bits per second.
                mediaRecorder = MyMediaRecorder.GetInstance(this);
                mediaRecorder.SetAudioSource(AudioSource.Mic);
                mediaRecorder.SetOutputFile(audioFilePath);
                mediaRecorder.SetOutputFormat(OutputFormat.Mpeg4);
                mediaRecorder.SetAudioEncoder(Android.Media.AudioEncoder.Aac);
                mediaRecorder.SetAudioSamplingRate(44100);
                mediaRecorder.SetAudioEncodingBitRate(128000);

                // The start time is recorded only when preparing and starting both succeeded;
                // otherwise an error alert is shown.
                recordingStarted = StartRecording();

                if (recordingStarted)
                    recordingTime = JavaSystem.CurrentTimeMillis() / 1000;
                else
                {
                    Utils.ShowAlert(this, GetString(Resource.String.Error_In_start_recording), Android.SweetAlerts.InteractiveAlertStyle.Error);
                    return;
                }
            }
            catch (Java.Lang.Exception ex)
            {
                Utils.ShowAlert(this, GetString(Resource.String.Error_In_start_recording), Android.SweetAlerts.InteractiveAlertStyle.Error);
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                Utils.ShowAlert(this, GetString(Resource.String.Error_In_start_recording), Android.SweetAlerts.InteractiveAlertStyle.Error);
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Prepare and Start are each tried twice, with the calling thread sleeping one second
        /// between tries. Returns false as soon as either step fails twice.
        /// </summary>
        private bool StartRecording()
        {
            Func<bool> prepereRecording = () =>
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
                catch (System.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }

                return false;
            };

            var result = prepereRecording();//Retry
            if (!result)
            {
                System.Threading.Thread.Sleep(1000);
                result = prepereRecording();
                if (!result)
                    return false;
            }

            Func<bool> startRecording = () =>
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
                catch (System.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }

                return false;
            };

            result = startRecording();//Retry
            if (!result)
            {
                System.Threading.Thread.Sleep(1000);
                result = startRecording();
                if (!result)
                    return false;
            }

            return true;
        }

        public void OnRecordingLocked()
        {
        }

        public void OnRecordingCompleted()
        {
            try
            {
                if (recordingStarted)
                {
                    StopRecording();

                    // Only recordings longer than one second are sent. Started at second 100 and
                    // completed at 101 gives 1, which is not sent; completed at 102 gives 2, which
                    // is sent as a voice message.
                    var timeDifference = (int)(JavaSystem.CurrentTimeMillis() / 1000 - (long)recordingTime);
                    if (timeDifference > 1)
                        SendMessage("", audioFilePath, 0, null, true);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Stop comes before Release. Any exception is swallowed.
        /// </summary>
        private void StopRecording()
        {
            try
            {
                mediaRecorder?.Stop();
                mediaRecorder?.Release();
                mediaRecorder = null;
                recordingStarted = false;
            }
            catch { }
        }

        /// <summary>
        /// A cancelled recording is stopped and its file deleted.
        /// </summary>
        public void OnRecordingCanceled()
        {
            if (recordingStarted)
            {
                StopRecording();
                FileManager.DeleteFile(audioFilePath);
            }
        }

        /// <summary>
        /// Camera use needs the scanner permissions and both storage request codes granted.
        /// </summary>
        private bool HasAllCameraPermissions()
        {
            if (PermissionsHandler.NeedsPermissionRequest(this))
                return false;

            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.CAMERA_READ_EXTERNAL_STORAGE_REQUEST_CODE))
                return false;

            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.READ_EXTERNAL_STORAGE_REQUEST_CODE))
                return false;

            return true;
        }

        /// <summary>
        /// Asks only for the first missing permission and returns. The answer arrives in
        /// OnRequestPermissionsResult, which calls ShowCamera there, and ShowCamera checks the full
        /// set again.
        /// </summary>
        private void CheckCameraPermissions()
        {
            if (PermissionsHandler.NeedsPermissionRequest(this))
            {
                PermissionsHandler.RequestPermissionsAsync(this);
                return;
            }

            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.CAMERA_READ_EXTERNAL_STORAGE_REQUEST_CODE))
            {
                ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.CAMERA_READ_EXTERNAL_STORAGE_REQUEST_CODE);
                return;
            }

            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, ReadExternalStoragePermission.READ_EXTERNAL_STORAGE_REQUEST_CODE))
            {
                ReadExternalStoragePermission.RequestPermissionsAsync(this, ReadExternalStoragePermission.READ_EXTERNAL_STORAGE_REQUEST_CODE);
                return;
            }

            ShowCamera();
        }

        /// <summary>
        /// Does nothing unless every camera permission is granted.
        /// </summary>
        private void ShowCamera()
        {
            if (HasAllCameraPermissions())
            {
                using (Android.Content.Intent intent = new Android.Content.Intent(Android.Provider.MediaStore.ActionImageCapture))
                {
                    using (ContentValues values = new ContentValues())
                    {
                        values.Put(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Title, "student_chat");
                        values.Put(Android.Provider.MediaStore.Images.Media.InterfaceConsts.Description, "from_camera");
                        // A new MediaStore image row gives the camera a place to save the photo.
                        // Its uri is kept in cameraUri for OnActivityResult.
                        cameraUri = this.ContentResolver.Insert(Android.Provider.MediaStore.Images.Media.ExternalContentUri, values);
                        intent.PutExtra(Android.Provider.MediaStore.ExtraOutput, cameraUri);
                        StartActivityForResult(intent, REQUEST_CODE_CHOOSE_FROM_CAMERA);
                    }
                }
            }
        }

        #region AttachmentOptions
        public void OnAttachmentClick(AttachmentOption attachmentOption)
        {
            // These are attachment option ids, not the request codes with the same numbers: option
            // 101 opens the file manager, whose result comes back as 103.
            switch (attachmentOption.GetId())
            {
                case 101:
                    OpenFileManager();
                    break;
                case 102:
                    if (HasAllCameraPermissions())
                        ShowCamera();
                    else
                        CheckCameraPermissions();
                    break;
                case 103:
                    ///// باز کردن گالری
                    {
                        // Up to Android P, the Matisse picker allows a single item, with 6 columns
                        // on tablets and 3 elsewhere. Newer versions use the file manager.
                        if (Build.VERSION.SdkInt <= BuildVersionCodes.P)
                            Matisse.From(this)
                                   .Choose(MimeType.OfAll())
                                   .Countable(true)
                            .MaxSelectable(1)
                                   .SpanCount(Resources.GetBoolean(Resource.Boolean.matisse_is_tablet) ? 6 : 3)
                                   .RestrictOrientation(Android.Content.PM.ScreenOrientation.Portrait)
                            .ThumbnailScale(0.85f)
                                   .ImageEngine(new Glide4Engine())
                                   .ForResult(REQUEST_CODE_CHOOSE_FROM_GALLERY);
                        else
                            OpenFileManager();
                    }
                    break;
                // Options 104 to 106 only show a toast.
                case 104:
                    Utils.ToastShow(this, "Audio Clicked", true);
                    break;
                case 105:
                    Utils.ToastShow(this, "Location Clicked", true);
                    break;
                case 106:
                    Utils.ToastShow(this, "Contact Clicked", true);
                    break;
            }
        }

        private void OpenFileManager()
        {
            // Lets the user pick any openable file of any type, through a chooser.
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType("*/*");
            intent.AddCategory(Intent.CategoryOpenable);

            try
            {
                StartActivityForResult(
                    Intent.CreateChooser(intent, "Select a File to Send"),
                    REQUEST_CODE_CHOOSE_FROM_FILEMANAGER);
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                Toast.MakeText(this, "Please install a File Manager.",
                    ToastLength.Short).Show();
            }
        }
        #endregion







        /// <summary>
        /// Required by the scan listener interface; no work is done here.
        /// </summary>
        public void OnScanCompleted(string path, Android.Net.Uri uri)
        {
        }


        /// <summary>
        /// Request code for the storage permission used when saving to the gallery or downloads;
        /// OnRequestPermissionsResult matches it to finish the save.
        /// </summary>
        private const int WRITE_EXTERNAL_STORAGE_PERMISSION_FOR_GALLERY_CODE = 26;

        private GallerySaver gallerySaver;


        /// <summary>
        /// Returns true when saving can go ahead at once. On API 33 and above, or below 23, it
        /// returns true without checking. Otherwise it returns false whenever it has to ask, and
        /// the answer comes back to OnRequestPermissionsResult under requestCode.
        /// </summary>
        public bool checkPermissionWRITE_EXTERNAL_STORAGE(Context context, int requestCode)
        {
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                if ((int)Build.VERSION.SdkInt >= 33)
                    return true;

                if (ContextCompat.CheckSelfPermission(context,
                        Android.Manifest.Permission.WriteExternalStorage)
                    != Permission.Granted)
                {

                    // When the system says a reason should be shown, the request is made only
                    // after the user taps Yes in showDialog.
                    if (ActivityCompat.ShouldShowRequestPermissionRationale((Activity)context,
                            Android.Manifest.Permission.WriteExternalStorage))
                    {
                        showDialog("External storage", context, Android.Manifest.Permission.WriteExternalStorage, requestCode);

                    }
                    else
                    {
                        ActivityCompat.RequestPermissions((Activity)context,
                                new string[] { Android.Manifest.Permission.WriteExternalStorage },
                                requestCode);
                    }
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The message is built from msg, so "External storage" gives "External storage permission
        /// is necessary". The dialog can be cancelled and has no other button, so dismissing it
        /// makes no request.
        /// </summary>
        public void showDialog(string msg, Context context,
                                      string permission, int requestCode)
        {
            var alertBuilder = new AlertDialog.Builder(context);
            alertBuilder.SetCancelable(true);
            alertBuilder.SetTitle("Permission necessary");
            alertBuilder.SetMessage(msg + " permission is necessary");
            alertBuilder.SetPositiveButton("Yes", (s, e) =>
            {
                ActivityCompat.RequestPermissions((Activity)context, new string[] { permission }, requestCode);
            });
            AlertDialog alert = alertBuilder.Create();
            alert.Show();
        }
    }
}
