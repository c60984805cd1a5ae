/*
 * Receives Firebase push messages and token refreshes. A new token is stored in Utils and sent to
 * the portal through MyFirebaseIIDService. Each push is handled by the first of three data keys it
 * carries. A read receipt or a deletion goes to the open conversation through iChatMessage. A
 * notification item is shown only when it is addressed to the signed-in account and the portal
 * confirms it may be shown. Chat messages then go to the open conversation, refresh the chat list,
 * or become a system notification, unless the chat is muted.
 */
using System;
using Android.App;
using System.Linq;
using Firebase.Messaging;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Console = System.Console;
using static BRIMEVEL.AndroidApp.Teacher.Models.NotifyItems;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using Android.Graphics;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Database;

namespace BRIMEVEL.AndroidApp.Teacher;

[Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
public class MyFirebaseMessagingService : FirebaseMessagingService
{
    private const string TAG = "MyFirebaseMsgService";

    // Implemented by an open conversation screen. OnMessageRecived returns true when the screen
    // took the message; that message is then marked read and gets no notification.
    // OnMessageReadedOrDeleted gets true for a read receipt and false for a deletion.
    public interface IChatMessage
    {
        bool OnMessageRecived(long from, string message, long id, bool isGroup);
        void OnMessageReadedOrDeleted(long id, bool read);
    }
    // When null, incoming chat pushes go to the chat list screen instead of the open
    // conversation.
    public static IChatMessage iChatMessage;

    public interface IChatHomeMessage
    {
        void OnMessageRecived();
    }
    // Set while the chat list is open. A chat push then refreshes the list, and only a sound is
    // played.
    public static IChatHomeMessage iChatHomeMessage;

    public static MyFirebaseMessagingService Instance
    {
        get;
        set;
    }

    public static bool Created
    {
        get;
        set;
    }

    public override void OnCreate()
    {
        base.OnCreate();

        // OnCreate sets Instance and Created to the running service.
        Instance = this;
        Created = true;
    }

    public override void OnNewToken(string p0)
    {
        base.OnNewToken(p0);

        Utils.FirebaseToken = p0;

        // This call is not awaited. The send logs its own failures, and it skips the post when no
        // standard code is stored or this token was already accepted.
        MyFirebaseIIDService.SendDeviceInfoToServerAsync(this, ContentResolver);
    }

    public override void OnMessageReceived(RemoteMessage message)
    {
        try
        {
            Console.WriteLine("NotificationRecived");

            // The keys are checked in this order, and only the first one present is handled. A
            // value that is not a number makes long.Parse throw into the outer catch, so the push
            // is dropped.
            if (message.Data.ContainsKey("chat_readed"))
            {
                var id = long.Parse(message.Data["chat_readed"]);
                iChatMessage?.OnMessageReadedOrDeleted(id, true);
            }
            else if (message.Data.ContainsKey("chat_deleted"))
            {
                var id = long.Parse(message.Data["chat_deleted"]);
                iChatMessage?.OnMessageReadedOrDeleted(id, false);
            }
            else if (message.Data.ContainsKey("notify_item_json"))
            {
                try
                {
                    string me = null;
                    using (var db = new DB())
                    {
                        me =
                            db.Table<Database.Tbl_Academy>().
                            Where(x => x.IsLogin).
                            Select(x => x.Me).
                            FirstOrDefault();
                    }
                    // Nothing is shown when no academy is signed in, or when the push is addressed
                    // to another account's coded id.
                    if (string.IsNullOrEmpty(me))
                        return;

                    var notify = JsonConvert.DeserializeObject<NotifyItems>(message.Data["notify_item_json"]);
                    if (!notify.CodedSigninId.Equals(me))
                        return;

                    // The portal decides for each notification (QNId) whether it may still be
                    // shown. Only a reply whose JSON string is "1" shows it, and any failure in
                    // the continuation is swallowed.
                    string _url = string.Format(AppConstant.CheckCanShowNotification, notify.QNId);

                    // The continuation runs after the request completes, so awaiting response
                    // inside it only unwraps the result.
                    _ = HttpClientHelper.RequestWebApiAsync(this, _url, RequestTypes.GetData, null, null, true, false, false).ContinueWith(async response =>
                    {
                        try
                        {
                            if ((await response).Success)
                            {
                                if (JsonConvert.DeserializeObject<string>((await response).Content) == "1")
                                {
                                    NotificaionsRecived(notify, me);
                                }
                            }
                        }
                        catch
                        { }
                    });
                }
                catch
                {
                }
            }
        }
        catch
        {
        }
    }

    // Shows a notification item. For chat and group messages, an open conversation may take the
    // message instead. Otherwise the chat's mute setting is checked, and then either a sound alone
    // is played (when the chat list is open) or a notification with the academy logo is shown.
    private void NotificaionsRecived(NotifyItems notify, string me)
    {
        try {
            var myNotify = new MyNotifications(this);
            bool noSoundMessage = false;

            if (notify.NotifyType == NotifyTypes.ChatMessage || notify.NotifyType == NotifyTypes.GroupMessage)
            {
                // No chat screen is open, so the chat list is refreshed instead.
                if (iChatMessage == null)
                {
                    //-------------------روی صفحه چت هم اپن نیست
                    if (iChatHomeMessage != null)
                    {
                        iChatHomeMessage.OnMessageRecived();
                        noSoundMessage = true;
                    }
                }
                else
                {
                    try
                    {
                        // The sender is the group for group messages (ChatGroupId above zero) and
                        // DesNewSigninId otherwise. For example, ChatGroupId 12 passes 12 with
                        // isGroup true.
                        long from = notify.ChatGroupId > 0 ? notify.ChatGroupId : notify.DesNewSigninId;                        
                        bool setreaded = iChatMessage?.OnMessageRecived(from, notify.Text, notify.NotifyId, notify.ChatGroupId > 0) ?? false;
                        // When the open conversation took the message, the portal is told it was
                        // read, without awaiting the reply, and no notification is shown.
                        if (setreaded)
                        {
                            notify.IsReaded = true;
                            string _urlReaded = $"{AppConstant.SetChatMessageReaded}{notify.NotifyId}";
                            _ = HttpClientHelper.
                                RequestWebApiAsync
                                    (this, _urlReaded, RequestTypes.GetData, null, null, true, false, false);
                            return;
                        }
                    }
                    catch
                    { }
                }
            }

            // For any item, mute is looked up by the coded group id for groups and by DesSigninId
            // otherwise, so a muted chat gets neither a sound nor a notification.
            var dbChatMute = new Helpers.DB_Helper.ChatMute(
                notify.ChatGroupId > 0 ? notify.CodedChatGroupId : notify.DesSigninId,
                notify.ChatGroupId > 0);
            if (dbChatMute.IsMute())
                return;

            if (noSoundMessage)
                myNotify.PlaySound();            
            else                
            {
                // The logo comes from the signed-in academy's base64 AcademyLogo. When the logo is
                // missing or fails to decode, logo stays null and is still passed to ToBitmap.
                byte[] logo = null;
                try
                {
                    using (var db = new DB())
                    {
                        var acc = db.Table<Database.Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                        var value = acc?.AcademyLogo;
                        if (!string.IsNullOrEmpty(value))
                            logo = Convert.FromBase64String(value);
                    }
                }
                catch
                {
                }

                // The bitmap is disposed once ShowNotification returns.
                using (var logoBitmap = logo.ToBitmap())
                {
                    myNotify.ShowNotification(notify, logoBitmap, notify.ChannelId, me);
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
}
