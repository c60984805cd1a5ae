/*
 * Notification record that can turn into an Android Intent. GetChatRoomActivity builds an Intent
 * for the chat room, and GetSysMsgScreen builds one for the main screen. ChatGroupId > 0 chooses
 * between a group chat and a one-to-one chat. The extra keys are either literal strings or
 * constants brought in through the using static directives.
 */
using Android.Content;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom;
using static BRIMEVEL.AndroidApp.Teacher.Screens.BaseActivity;
using static BRIMEVEL.AndroidApp.Teacher.Screens.MainActivity;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class NotifyItems
    {
        /// <summary>
        /// Stored as a decimal, unlike the long NotifyId.
        /// </summary>
        public decimal QNId { get; set; }
        public long NotifyId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Date { get; set; }
        public string ChannelId { get; set; }
        public long NotifyType { get; set; }
        public long DesNewSigninId { get; set; }
        public string DesSigninId { get; set; }
        public bool IsReaded { get; set; }
        public int AcademyId { get; set; }
        public long BranchId { get; set; }
        public long ChatGroupId
        {
            get;set;
        }
        public string CodedChatGroupId
        {
            get; set;
        }
        public string ActionText
        {
            get; set;
        }
        public string CodedSigninId
        {
            get; set;
        }
        public string Avatar
        {
            get; set;
        }

        /// <summary>
        /// The values of NotifyType: a system message, or a private or group chat message.
        /// </summary>
        public static class NotifyTypes
        {
            public const long SysAlert = 0;
            public const long ChatMessage = 1;
            public const long GroupMessage = 2;
        }

        /// <summary>
        /// When ChatGroupId &gt; 0, the target is treated as a group and the group ids are used.
        /// Otherwise the sender's ids are used. For example, with ChatGroupId = 5 the Intent
        /// carries CodedChatGroupId, a CHAT_USER_ID of 5 and an IS_GROUP of true. With ChatGroupId
        /// = 0 it carries DesSigninId, DesNewSigninId and false. The argument me is passed on as
        /// CHAT_FROM_USER_ID.
        /// </summary>
        public Intent GetChatRoomActivity(Context context, string me)
        {
            Intent intent = new Intent(context, typeof(ChatRoomActivity));
            intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.ChatRoomActivity.CODED_CHAT_USER_ID", ChatGroupId > 0 ? CodedChatGroupId : DesSigninId);
            intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.ChatRoomActivity.CHAT_FROM_USER_ID", me);
            intent.PutExtra(CIRCLE_IV_IMAGE_URL, Avatar);
            // The raw ChatGroupId is always sent, even when it is 0 in the one-to-one case.
            intent.PutExtra(CIRCLE_IV_IMAGE_CHAT_GROUP_ID, ChatGroupId);
            intent.PutExtra(ACTIONBAR_CHAT, true);
            intent.PutExtra(ACTIVITY_TITLE, Title);

            intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.ChatRoomActivity.CHAT_USER_ID", ChatGroupId > 0 ? ChatGroupId : DesNewSigninId);
            intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.ChatRoomActivity.IS_GROUP", ChatGroupId > 0);

            return intent;
        }
        /// <summary>
        /// Opens MainActivity with SHOWMESSAGE set to true and with the academy and branch ids.
        /// ClearTop brings an existing MainActivity forward and closes any activities above it.
        /// SetFlags replaces any flags already on the Intent.
        /// </summary>
        public Intent GetSysMsgScreen(Context context)
        {
            Intent intent = new Intent(context, typeof(MainActivity));
            intent.PutExtra(SHOWMESSAGE, true);
            intent.PutExtra(NOTIFY_ACADEMYID, AcademyId);
            intent.PutExtra(NOTIFY_BRANCHID, BranchId);
            intent.SetFlags(ActivityFlags.ClearTop);
            return intent;
        }
    }
}
