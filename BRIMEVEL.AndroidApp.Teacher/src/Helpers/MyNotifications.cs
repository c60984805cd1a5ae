/*
 * Builds and posts the teacher app's Android notifications: system alerts and chat or group
 * messages, a sticky silent notice while the user is in an audio or video room, and a bare
 * notification sound. On API 26+ the builders refer to channels by id, so CreateChannels must have
 * registered the chat, system-message and silent channels before anything is posted. Each
 * notification is keyed by tag plus numeric id, so a newer message with the same key replaces the
 * shown one and, in ShowNotification, appends its text to the earlier expanded text. Failures are
 * logged or swallowed, never thrown to the caller.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Exception = Java.Lang.Exception;
using Environment = System.Environment;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers;

class MyNotifications
{
    /// <summary>
    /// Used for every system-service and resource lookup, held for the life of this object.
    /// </summary>
    readonly Context Context;
    public const int CHAT_ID = 1;
    /// <summary>
    /// Offsets group chats from one-to-one chats that share a tag number: group 5 posts as id 1001
    /// with tag "5", while user 5 posts as id 1 with tag "5", so the two stay separate.
    /// </summary>
    public const int CHAT_GROUP_ID = CHAT_ID + 1000;

    /// <summary>
    /// All system alerts share this id and are told apart only by their title used as tag.
    /// </summary>
    public const int SYS_MSG_ID = 0;

    /// <summary>
    /// Ids for the in-use notice, paired with TeachOnlineInUseTag so the audio and video notices
    /// are separate entries.
    /// </summary>
    public const int AUDIO = 111;
    public const int VIDEO = 112;

    public const string TeachOnlineInUseTag = "TeachOnlineInUse";

    public MyNotifications(Context context)
    {
        Context = context;
    }

    /// <summary>
    /// Returns true once the notification is posted and false after logging any exception. On API
    /// 26+, channelId must name a channel already created by CreateChannels.
    /// </summary>
    public bool ShowNotification(NotifyItems item, Bitmap logo, string channelId, string me)
    {
        try
        {
            var builder = new NotificationCompat.Builder(Context, channelId);
            builder.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification));
            builder.SetLargeIcon(logo);
            builder.SetSmallIcon(Resource.Drawable.icon);
            builder.SetAutoCancel(true); // colse notification when click 

            builder.SetContentTitle(item.Title);
            builder.SetContentText(item.Text);

            var bigText = item.Text;
            if (item.NotifyType == NotifyItems.NotifyTypes.SysAlert)
            {
                var openSysMSG = item.GetSysMsgScreen(Context);
                var pendingSysMSG = PendingIntent.GetActivity(Context, CHAT_ID, openSysMSG, PendingIntentFlags.Immutable);
                builder.SetContentIntent(pendingSysMSG);

                // Adds an action button, labelled with the item's date, that opens the same
                // system-message screen.
                var act1 = new NotificationCompat.Action(Resource.Drawable.Icon_Notification_Checked, item.Date, pendingSysMSG);

                builder.AddAction(act1);

                builder.SetSubText(Context.GetString(Resource.String.Lbl_SystemMassages));

                try
                {
                    //The BigText of old system notification always replace with new one and this solve by get current text & add it 

                    if ((int)Build.VERSION.SdkInt >= 23)
                    {
                        // GetActiveNotifications needs API 23. The lookup uses the same id and tag
                        // that Notify uses below, so it finds the alert this one will replace. If
                        // none is found or the lookup fails, bigText stays item.Text alone.
                        var activeNotifications = ((NotificationManager)Context.GetSystemService(Context.NotificationService)).GetActiveNotifications();

                        var shownNotification = activeNotifications?.FirstOrDefault(x => x.Id == SYS_MSG_ID && x.Tag == item.Title);
                        if (shownNotification != null)
                        {
                            // Shown text "A" plus new text "B" gives "A", a line break, then "B".
                            // A missing big-text extra is null and concatenates as empty.
                            bigText = shownNotification.Notification.Extras.GetCharSequence(Android.App.Notification.ExtraBigText) + Environment.NewLine + item.Text;
                        }
                    }
                }
                catch
                {
                    // ignored
                }
            }
            else if (item.NotifyType == NotifyItems.NotifyTypes.ChatMessage || item.NotifyType == NotifyItems.NotifyTypes.GroupMessage)
            {
                var openIntent = item.GetChatRoomActivity(Context, me);
                // If the chat room activity is already in the back stack, the activities above it
                // are cleared instead of another copy being stacked.
                openIntent.SetFlags(ActivityFlags.ClearTop);

                // UpdateCurrent makes a PendingIntent that matches by request code and intent take
                // this message's extras, so tapping opens the latest chat.
                var pendingIntent = PendingIntent.GetActivity(Application.Context, CHAT_ID, openIntent, PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);
                builder.SetContentIntent(pendingIntent);

                var subText = item.NotifyType == NotifyItems.NotifyTypes.ChatMessage ? Context.GetString(Resource.String.Lbl_ChatMessages) : Context.GetString(Resource.String.Lbl_GroupMessages);

                builder.SetSubText(subText);

                try
                {
                    //The BigText of old notification always replace with new one and this solve by get current text & add it 

                    if ((int)Build.VERSION.SdkInt >= 23)
                    {
                        var activeNotifications = ((NotificationManager)Context.GetSystemService(Context.NotificationService)).GetActiveNotifications();
                        // This key has to match the one computed before Notify below, or the
                        // previous text would never be found and appended.
                        var chatId = item.ChatGroupId > 0 ? CHAT_GROUP_ID : CHAT_ID;
                        var tag = (item.ChatGroupId > 0 ? item.ChatGroupId : item.DesNewSigninId).ToString();
                        var shownNotification = activeNotifications?.FirstOrDefault(x => x.Id == chatId && x.Tag == tag);
                        if (shownNotification != null)
                        {
                            bigText = shownNotification.Notification.Extras.GetCharSequence(Android.App.Notification.ExtraBigText) + Environment.NewLine + item.Text;
                        }
                    }
                }
                catch
                {
                }
            }

            // The expanded view shows the accumulated bigText, while the collapsed view keeps only
            // the latest ContentText.
            builder.SetStyle(new NotificationCompat.BigTextStyle().BigText(bigText));

            if (item.NotifyType == NotifyItems.NotifyTypes.SysAlert)
            {
                ((NotificationManager)Context.GetSystemService(Context.NotificationService)).Notify(item.Title, SYS_MSG_ID, builder.Build());
            }
            else
            {
                // The group id, or else the peer id, becomes the notification tag.
                var text = (item.ChatGroupId > 0 ? item.ChatGroupId : item.DesNewSigninId).ToString();
                var chatId = item.ChatGroupId > 0 ? CHAT_GROUP_ID : CHAT_ID;
                ((NotificationManager)Context.GetSystemService(Context.NotificationService)).Notify(text, chatId, builder.Build());
            }
            return true;
        }
        catch (Exception e)
        {
            ErrorManager.AddLog(e);
        }
        catch (System.Exception e)
        {
            ErrorManager.AddLog(e);
        }

        return false;
    }


    /// <summary>
    /// Plays the default notification sound only when the ringer mode is Normal, so silent and
    /// vibrate modes stay quiet. If the ringer mode can't be read, the sound plays.
    /// </summary>
    public void PlaySound()
    {
        try
        {
            var isSilent = false;
            try
            {
                var audioManager = (AudioManager)Context.GetSystemService(Context.AudioService);
                isSilent = (audioManager.RingerMode != RingerMode.Normal);
            }
            catch
            {
                // ignored
            }

            if (!isSilent)
            {
                // MediaPlayer.Create returns null when it fails; the resulting exception is
                // swallowed by the outer catch.
                var mp = MediaPlayer.Create(Context, RingtoneManager.GetDefaultUri(RingtoneType.Notification));
                // Releases the native player once playback ends, so repeated calls don't keep
                // players alive.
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
            // ignored
        }
    }

    public void CreateChannels()
    {
        try
        {
            // Channels exist only from API 26; on older versions nothing is registered.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                //Create ChatMessages channel
                var name = Context.GetString(Resource.String.replies_notification_channel_name);
                // The id comes from a different resource than the name and description; it is what
                // gets passed as the channel id when posting.
                var id = Context.GetString(Resource.String.reminders_notification_channel_id);
                var description = Context.GetString(Resource.String.replies_notification_channel_description);
                var mChannel = new NotificationChannel(id, name, NotificationImportance.High)
                {
                    Description = description
                };
                mChannel.EnableLights(true);
                mChannel.LightColor = (int)Color.Red;
                mChannel.EnableVibration(true);
                mChannel.SetShowBadge(true);
                ((NotificationManager)Context.GetSystemService(Context.NotificationService)).CreateNotificationChannel(mChannel);

                //Create SystemMassages channel
                name = Context.GetString(Resource.String.replies_notification_channel_SystemMassages_name);
                id = Context.GetString(Resource.String.reminders_notification_channel_SystemMassages_id);
                description = Context.GetString(Resource.String.replies_notification_channel_SystemMassages_description);
                mChannel = new NotificationChannel(id, name, NotificationImportance.High)
                {
                    Description = description
                };
                mChannel.EnableLights(true);
                mChannel.LightColor = (int)Color.Red;
                mChannel.EnableVibration(true);
                mChannel.SetShowBadge(true);
                ((NotificationManager)Context.GetSystemService(Context.NotificationService)).CreateNotificationChannel(mChannel);

                //Create Silent channel
                name = Context.GetString(Resource.String.replies_notification_channel_Silent_name);
                // ShowNotificationInUse reads this same resource as its channel id.
                id = Context.GetString(Resource.String.reminders_notification_channel_Silent_id);
                description = Context.GetString(Resource.String.replies_notification_channel_Silent_description);
                // Default importance with no sound, lights or vibration keeps the in-use notice
                // quiet.
                mChannel = new NotificationChannel(id, name, NotificationImportance.Default)
                {
                    Description = description
                };
                mChannel.EnableLights(false);
                mChannel.EnableVibration(false);
                mChannel.SetShowBadge(true);
                mChannel.SetSound(null, null);
                ((NotificationManager)Context.GetSystemService(Context.NotificationService)).CreateNotificationChannel(mChannel);
            }
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Posts an ongoing notice on the silent channel. Audio selects the audio id and icon, and any
    /// other value selects video. Posting again with the same tag and id replaces the earlier
    /// notice.
    /// </summary>
    public void ShowNotificationInUse(ShowNotificationInUseTypes InUseType)
    {
        try
        {
            string text;
            int notificationId;
            var id = Context.GetString(Resource.String.reminders_notification_channel_Silent_id);
            var builder = new NotificationCompat.Builder(Context, id);

            if (InUseType == ShowNotificationInUseTypes.Audio)
            {
                text = Context.GetString(Resource.String.Lbl_Now_In_Audio_RoomTea);
                notificationId = AUDIO;
                builder.SetSmallIcon(Android.Resource.Drawable.PresenceAudioBusy);
            }
            else
            {
                text = Context.GetString(Resource.String.Lbl_Now_In_Video_RoomTea);
                notificationId = VIDEO;
                builder.SetSmallIcon(Android.Resource.Drawable.PresenceVideoBusy);
            }

            builder.SetSubText(Context.GetString(Resource.String.Lbl_GroupMessages));
            // The user can't swipe an ongoing notification away; code must cancel it with
            // TeachOnlineInUseTag and the matching id.
            builder.SetOngoing(true); // swipe off not work

            builder.SetContentText(text);

            ((NotificationManager)Context.GetSystemService(Context.NotificationService)).Notify(TeachOnlineInUseTag, notificationId, builder.Build());
        }
        catch (Exception e)
        {
            ErrorManager.AddLog(e);
        }
        catch (System.Exception e)
        {
            ErrorManager.AddLog(e);
        }
    }

}
