/*
 * Posts and manages the app's notifications. CreateChannels registers four channels on API 26+.
 * ShowNotification builds a notification for a system message, private chat or online-teaching
 * item and picks the tap target by type. It keys each posting by a tag and id pair, so a later
 * item with the same pair replaces the earlier one. Before replacing, it reads the active
 * notification under that pair and appends the new text to the old expanded text.
 * ShowNotificationInUse posts ongoing audio or video in-use notices on the silent data-manager
 * channel, and PlaySound plays the default notification tone when the ringer is in normal mode.
 */
using Android.App;
using Android.Graphics;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using System.Linq;
using System.Text;
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Screens;
using Android.Service.Notification;
using Java.Lang;
using Java.Interop;
using Android.Media;
using Android.Net;
using AndroidX.Core.App;
using Android.OS;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    class MyNotifications
    {

        Context Context;
        /// <summary>
        /// Id for private chat postings, tagged by the other user's id; also the PendingIntent
        /// request code for both the system-message and chat tap targets.
        /// </summary>
        public const int CHAT_ID = 1;
        /// <summary>
        /// Id for group chat postings, tagged by the group id.
        /// </summary>
        public const int CHAT_GROUP_ID = 1001;
        /// <summary>
        /// System messages post under this id tagged by their title, so messages sharing a title
        /// stack into one notification.
        /// </summary>
        public const int SYS_MSG_ID = 0;
        /// <summary>
        /// Online-teaching postings use this id, tagged by NotifyId.
        /// </summary>
        public const int TEACH_ONLINE_ID = 2;
        /// <summary>
        /// Ids of the ongoing audio and video in-use notices, both posted under
        /// TeachOnlineInUseTag.
        /// </summary>
        public const int AUDIO = 111;
        public const int VIDEO = 112;
        public const string TeachOnlineInUseTag = "TeachOnlineInUse";

        public MyNotifications(Context context)
        {
            this.Context = context;
        }
        /// <summary>
        /// Returns true once the builder has run through without error, and false when anything
        /// throws, after logging it via ErrorManager. logo becomes the large icon and channelId
        /// selects the channel, which CreateChannels registers on API 26+. me is passed on to build
        /// the chat-room intent.
        /// </summary>
        public bool ShowNotification(NotifyItems item, Bitmap logo, string channelId, string me)
        {
            try
            {
                AndroidX.Core.App.NotificationCompat.Builder builder = new AndroidX.Core.App.NotificationCompat.Builder(Context, channelId);
                builder.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification));
                builder.SetLargeIcon(logo);
                builder.SetSmallIcon(Resource.Drawable.launcherfinal);
                builder.SetAutoCancel(true);
                builder.SetContentTitle(item.Title);
                builder.SetContentText(item.Text);
                // Starts as the new item's text and becomes the accumulated expanded text when an
                // earlier notification with the same key is still showing.
                string mainNoficiationText = item.Text;

                if (item.NotifyType == (long)NotifyTypes.SysMsg)
                {
                    /////////systemMessage
                    Intent intent = item.GetSysMsgScreen(Context);

                    PendingIntent pendingIntent;
                    pendingIntent = PendingIntent.GetActivity(Context, CHAT_ID, intent, PendingIntentFlags.Immutable);
                    builder.SetContentIntent(pendingIntent);
                    // The action button is labelled with the item's date and opens the same screen
                    // as tapping the notification.
                    NotificationCompat.Action replyAction = new NotificationCompat.Action(Resource.Drawable.teachonlinenotificationicon2, item.Date, pendingIntent);
                    builder.AddAction(replyAction);
                    builder.SetSubText(Context.GetString(Resource.String.SystemMessage));
                    try
                    {
                        // GetActiveNotifications exists from API 23, so older devices skip merging
                        // and show only the new text; any failure during the lookup is swallowed
                        // with the same result.
                        if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
                        {
                            StatusBarNotification[] notifications = (Context.GetSystemService(Context.NotificationService) as NotificationManager).GetActiveNotifications();
                            StatusBarNotification firstNotification = notifications?.FirstOrDefault(x => x.Id == SYS_MSG_ID && x.Tag == item.Title);
                            if (firstNotification != null)
                            {
                                // Example: an active notification showing "A" plus a new item "B"
                                // gives "A", a newline, then "B" in the expanded view, while the
                                // collapsed content text stays "B".
                                mainNoficiationText = firstNotification.Notification.Extras.GetCharSequence(NotificationCompat.ExtraBigText) + System.Environment.NewLine + item.Text;
                            }
                        }
                    }
                    catch
                    {
                    }


                }
                else if (item.NotifyType == (long)NotifyTypes.ChatPrivate || item.NotifyType == (long)NotifyTypes.OnlineTeatchNotifications)
                {

                    Intent intent;
                    if (item.NotifyType == (long)NotifyTypes.OnlineTeatchNotifications)
                    {
                        // A finished live stream opens ProgressActivity with extras asking it to
                        // show a success dialog carrying this item's title and text; any other
                        // online-teaching item opens OnlineTrainingActivity.
                        if (!string.IsNullOrEmpty(item.ActionText) && item.ActionText.Equals("LiveStreamFinished"))
                        {
                            intent = new Intent(Context, typeof(ProgressActivity));
                            intent.PutExtra(ProgressActivity.SHOW_DIALOG_AFTER_PROGRESS, "ShowSuccessDialogFinishOnlineTeach");
                            intent.PutExtra(ProgressActivity.DIALOG_TEXT, item.Text);
                            intent.PutExtra(ProgressActivity.DIALOG_TITLE, item.Title);

                        }
                        else
                        {
                            intent = new Intent(Context, typeof(OnlineTrainingActivity));
                        }
                    }
                    else
                    {
                        intent = item.GetChatRoomActivity(Context, me);
                    }

                    // ClearTop: if the target activity is already in the task, the activities
                    // above it are finished rather than another copy being stacked on top.
                    intent.SetFlags(ActivityFlags.ClearTop);

                    PendingIntent pendingIntent;
                    // UpdateCurrent makes this intent's extras replace those of a matching
                    // PendingIntent already held, so the dialog text reflects the latest item.
                    pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, CHAT_ID, intent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);
                    builder.SetContentIntent(pendingIntent);

                    string subText = item.NotifyType == (long)NotifyTypes.ChatPrivate ? Context.GetString(Resource.String.Message_s) : Context.GetString(Resource.String.TeachOnline);
                    builder.SetSubText(subText);
                    try
                    {

                        if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
                        {
                            StatusBarNotification[] notifications = (Context.GetSystemService(Context.NotificationService) as NotificationManager).GetActiveNotifications();
                            // Uses the tag and id pair the ChatPrivate posting below uses: a group
                            // message with ChatGroupId 42 is keyed as id 1001, tag "42"; a private
                            // one with ChatGroupId 0 and DesNewSigninId 7 as id 1, tag "7".
                            int chatId = item.ChatGroupId > 0 ? CHAT_GROUP_ID : CHAT_ID;
                            string tag = (item.ChatGroupId > 0 ? item.ChatGroupId : item.DesNewSigninId).ToString();
                            StatusBarNotification firstNotification = notifications?.FirstOrDefault(x => x.Id == chatId && x.Tag == tag);

                            if (firstNotification != null)
                            {
                                mainNoficiationText = firstNotification.Notification.Extras.GetCharSequence(NotificationCompat.ExtraBigText) + System.Environment.NewLine + item.Text;
                            }
                        }
                    }
                    catch
                    {
                    }
                }


                // The expanded view shows the possibly merged text.
                builder.SetStyle(new NotificationCompat.BigTextStyle().BigText(mainNoficiationText));

                // Posting again with the same tag and id replaces the existing notification, which
                // keeps merged texts in a single entry.
                if (item.NotifyType == (long)NotifyTypes.SysMsg)
                {
                    (Context.GetSystemService(Context.NotificationService) as NotificationManager).Notify(item.Title, SYS_MSG_ID, builder.Build());
                }
                else if (item.NotifyType == (long)NotifyTypes.ChatPrivate)
                {
                    string tag = (item.ChatGroupId > 0 ? item.ChatGroupId : item.DesNewSigninId).ToString();
                    int chatId = item.ChatGroupId > 0 ? CHAT_GROUP_ID : CHAT_ID;
                    (Context.GetSystemService(Context.NotificationService) as NotificationManager).Notify(tag, chatId, builder.Build());
                }
                else if (item.NotifyType == (long)NotifyTypes.OnlineTeatchNotifications)
                {
                    (Context.GetSystemService(Context.NotificationService) as NotificationManager).Notify(item.NotifyId.ToString(), TEACH_ONLINE_ID, builder.Build());
                    // A finished live stream returns before reporting to the server; any other
                    // online-teaching item triggers Set_LiveStreamOnlineStateAsync, which
                    // ShowNotification does not await.
                    if (!string.IsNullOrEmpty(item.ActionText) && item.ActionText.Equals("LiveStreamFinished"))
                    {
                        return true;
                    }
                    Set_LiveStreamOnlineStateAsync(item.NotifyId);
                }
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
        }

        /// <summary>
        /// GET request telling the server that live stream loveStreamLogId was shown as a
        /// notification; the bool interpolates as "True".
        /// </summary>
        async void Set_LiveStreamOnlineStateAsync(long loveStreamLogId)
        {
            string addres = $"Api/Student/Set_LiveStreamOnlineState?LiveStreamId={loveStreamLogId}&IsNotification={true}";
            await HttpClientHelper.RequestWebApiAsync(Context, addres, RequestTypes.GetData);
        }

        /// <summary>
        /// Plays the default notification sound once when the ringer mode is Normal, so silent or
        /// vibrate mode suppresses it. If reading the ringer mode throws, canPlaySound stays true
        /// and the sound plays. All exceptions are swallowed.
        /// </summary>
        public void PlaySound()
        {
            try
            {
                bool canPlaySound = true;
                try
                {
                    AudioManager audioManager = (AudioManager)Context.GetSystemService(Context.AudioService);
                    canPlaySound = audioManager.RingerMode == RingerMode.Normal;
                }
                catch
                {
                }

                if (canPlaySound)
                {
                    MediaPlayer mp = MediaPlayer.Create(Context, RingtoneManager.GetDefaultUri(RingtoneType.Notification));
                    // Resets and releases the player once playback completes, freeing its native
                    // resources.
                    mp.Completion += (s, e) =>
                    {
                        mp.Reset();
                        mp.Release();
                        mp = null;
                    };
                    mp.Start();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Registers four channels on API 26+, with names, ids and descriptions taken from string
        /// resources. The first three are high importance with red lights, vibration and badges.
        /// The data-manager channel is default importance with no lights, vibration or sound. A
        /// failure partway stops the remaining registrations silently.
        /// </summary>
        public void CreateChannels()
        {
            try
            {
                if ((int)Build.VERSION.SdkInt >= 26)
                {

                    string name = Context.Resources.GetString(Resource.String.upload_file_channel_name);
                    string id = Context.Resources.GetString(Resource.String.upload_file_channel_id);
                    string description = Context.Resources.GetString(Resource.String.upload_file_channel_description);
                    NotificationChannel channel = new NotificationChannel(id, name, NotificationImportance.High);
                    channel.Description = description;
                    channel.EnableLights(true);
                    channel.LightColor = Color.Red;
                    channel.EnableVibration(true);
                    channel.SetShowBadge(true);
                    (Context.GetSystemService(Context.NotificationService) as NotificationManager).CreateNotificationChannel(channel);

                    name = Context.Resources.GetString(Resource.String.msgchannelname);
                    id = Context.Resources.GetString(Resource.String.msgchannelid);
                    description = Context.Resources.GetString(Resource.String.msgchanneldescription);
                    channel = new NotificationChannel(id, name, NotificationImportance.High);
                    channel.Description = description;
                    channel.EnableLights(true);
                    channel.LightColor = Color.Red;
                    channel.EnableVibration(true);
                    channel.SetShowBadge(true);
                    (Context.GetSystemService(Context.NotificationService) as NotificationManager).CreateNotificationChannel(channel);

                    name = Context.Resources.GetString(Resource.String.teachonlinechannelname);
                    id = Context.Resources.GetString(Resource.String.teachonlinechannelid);
                    description = Context.Resources.GetString(Resource.String.teachonlinechanneldescription);
                    channel = new NotificationChannel(id, name, NotificationImportance.High);
                    channel.Description = description;
                    channel.EnableLights(true);
                    channel.LightColor = Color.Red;
                    channel.EnableVibration(true);
                    channel.SetShowBadge(true);
                    (Context.GetSystemService(Context.NotificationService) as NotificationManager).CreateNotificationChannel(channel);

                    name = Context.Resources.GetString(Resource.String.datamanagerchannelname);
                    id = Context.Resources.GetString(Resource.String.datamanagerchannelid);
                    description = Context.Resources.GetString(Resource.String.datamanagerchanneldescription);
                    channel = new NotificationChannel(id, name, NotificationImportance.Default);
                    channel.Description = description;
                    channel.EnableLights(false);
                    channel.EnableVibration(false);
                    channel.SetShowBadge(true);
                    // A null sound makes this channel silent; ShowNotificationInUse posts its
                    // ongoing notices here.
                    channel.SetSound(null, null);
                    (Context.GetSystemService(Context.NotificationService) as NotificationManager).CreateNotificationChannel(channel);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Posts a notice on the data-manager channel that the audio or video device is in use. It
        /// is tagged TeachOnlineInUseTag with id 111 for Audio and 112 for any other type, so
        /// posting the same type again replaces the earlier notice. Exceptions are logged, not
        /// thrown.
        /// </summary>
        public void ShowNotificationInUse(ShowNotificationInUseTypes InUseType)
        {
            try
            {
                string text;
                int id;
                string id2 = Context.Resources.GetString(Resource.String.datamanagerchannelid);
                AndroidX.Core.App.NotificationCompat.Builder builder = new AndroidX.Core.App.NotificationCompat.Builder(Context, id2);
                if (InUseType == ShowNotificationInUseTypes.Audio)
                {
                    text = Context.GetString(Resource.String.Audio_device_is_being_used);
                    id = AUDIO;
                    builder.SetSmallIcon(global::Android.Resource.Drawable.PresenceAudioBusy);
                }
                else
                {
                    text = Context.GetString(Resource.String.Video_device_is_being_used);
                    id = VIDEO;
                    builder.SetSmallIcon(global::Android.Resource.Drawable.PresenceVideoBusy);
                }

                builder.SetSubText(Context.GetString(Resource.String.TeachOnline));
                // Ongoing keeps the user from swiping the notice away.
                builder.SetOngoing(true);
                builder.SetContentText(text);

                (Context.GetSystemService(Context.NotificationService) as NotificationManager).Notify(TeachOnlineInUseTag, id, builder.Build());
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

    }
}
