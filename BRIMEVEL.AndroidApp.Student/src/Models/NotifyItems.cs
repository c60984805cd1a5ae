/*
 * Holds one notification and builds the Android Intent that opens it. GetChatRoomActivity targets
 * the chat screen and GetSysMsgScreen targets MainActivity. Both methods only read fields, so the
 * caller fills the object first and then starts the returned Intent itself.
 */
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Screens;
using BRIMEVEL.AndroidApp.Student.Screens.ChatRoom;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class NotifyItems
    {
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
        public long ChatGroupId { get; set; }
        public string CodedChatGroupId { get; set; }
        public string ActionText { get; set; }
        public string CodedSigninId { get; set; }
        public string Avatar { get; set; }

        /// <summary>
        /// Picks group or direct chat from ChatGroupId: with ChatGroupId 5, the coded id is
        /// CodedChatGroupId, CHAT_USER_ID is 5 and IS_GROUP is true; with 0, it uses DesSigninId,
        /// DesNewSigninId and false.
        /// </summary>
        public Intent GetChatRoomActivity(Context context, string me)
        {
            var actIntent = new Intent(context, typeof(ChatRoomActivity));
            actIntent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.CODED_CHAT_USER_ID", ChatGroupId > 0 ? CodedChatGroupId : DesSigninId);
            actIntent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.CHAT_FROM_USER_ID", me);
            actIntent.PutExtra("CIRCLE_IV_IMAGE_SIG_ID", DesNewSigninId);
            actIntent.PutExtra("CIRCLE_IV_IMAGE_CHAT_GROUP_ID", ChatGroupId);
            actIntent.PutExtra("ACTIONBAR_CHAT", true);
            actIntent.PutExtra("ActivityTitle", Title);
            // Both branches are long, so the extra is stored as a long and must be read back as
            // one.
            actIntent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.CHAT_USER_ID", ChatGroupId > 0 ? ChatGroupId : DesNewSigninId);
            actIntent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.IS_GROUP", ChatGroupId > 0);
            actIntent.PutExtra("BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatRoomActivity.AVATAR", Avatar);
            return actIntent;
        }

        public Intent GetSysMsgScreen(Context context)
        {
            var actIntent = new Intent(context, typeof(MainActivity));
            actIntent.PutExtra(MainActivity.SHOWMESSAGE, true);
            // AcademyId is an int and BranchId a long, so the receiver must read each extra with
            // the matching typed getter.
            actIntent.PutExtra(MainActivity.NOTIFY_ACADEMYID, AcademyId);
            actIntent.PutExtra(MainActivity.NOTIFY_BRANCHID, BranchId);
            // SetFlags replaces any earlier flags; ClearTop closes the activities above a
            // MainActivity already in the task, so no new copy is stacked on top.
            actIntent.SetFlags(ActivityFlags.ClearTop);
            return actIntent;
        }
    }
}
