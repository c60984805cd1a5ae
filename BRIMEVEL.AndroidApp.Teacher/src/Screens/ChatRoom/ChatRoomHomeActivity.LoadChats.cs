using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Models.ChatRoom;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom
{
    /// <summary>
    /// The rest of ChatRoomHomeActivity: loading the chats.
    /// </summary>
    public partial class ChatRoomHomeActivity
    {
        /// <summary>
        /// The first load lists the chats that have messages and hides the progress bar. Back on
        /// the screen (isResume), or on a new message, a listed chat only gets its unread count
        /// and last message refreshed, and new chats are added.
        /// </summary>
        async void InitRequestsAsync(bool isResume)
        {
            if (isResume && Contacts != null)
            {
                RefreshUnreadChats();
                return;
            }

            var res = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.GetContactsHasMessage, RequestTypes.GetData);
            if (res.Success)
            {
                Contacts = JsonConvert.DeserializeObject<ChatModel>(res.Content).Contacts ?? new List<ContactModel>();
                InitViews();
            }
            else
            {
                Utils.ToastShow(this, res.Message);
            }
            Utils.ShowHideViewWithAnimation(recycler, progressBar, true, false);
        }
    }
}
