using System.Threading.Tasks;
using BRIMEVEL.AndroidApp.Student.Models;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// The portal's calls grouped by subject; each answers Ok, the reply (Response) and, on
    /// failure, its Message and whether the device was online.
    /// </summary>
    public static class WebServices
    {
        public class WebServiceResponse
        {
            public bool Ok { get; set; }
            public object Response { get; set; }
            public string Message { get; set; }
            public bool Online { get; set; }
        }

        public static class Chat
        {
            /// <summary>
            /// The user's chat contacts, or the members of the group when groupId is set; a parent
            /// asks for them as its child (me).
            /// </summary>
            public static async Task<WebServiceResponse> GetContacts(string me, bool blockPrivateChat, long groupId)
            {
                string url;
                if (groupId > 0)
                    url = AppConstant.IsAppParent ? string.Format(AppConstant.GetContactsOfGroupForChatForParent, groupId, me) : string.Format(AppConstant.GetContactsOfGroupForChat, groupId);
                else
                    url = AppConstant.IsAppParent ? string.Format(AppConstant.GetContactsForChatForParent, me) : AppConstant.GetContactsForChat;
                url += (url.Contains('?') ? "&" : "?") + "BlockPrivateChat=" + blockPrivateChat;

                var result = await HttpClientHelper.RequestWebApiAsync(BrimevelApp.Instance, url, RequestTypes.GetData);
                return new WebServiceResponse { Ok = result.Success, Response = result.Content, Message = result.Message, Online = result.Online };
            }
        }
    }
}
