using System.Threading.Tasks;
using Android.Content;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    /// <summary>
    /// The rest of BaseActivity: the requests whose reply a screen reads from the app's cache.
    /// </summary>
    public abstract partial class BaseActivity
    {
        /// <summary>
        /// Sends a request of the given type, named by the members of data, and keeps a reply that
        /// came in BrimevelApp.Cache under the request's key. For GetChatContacts, data's
        /// group_id names a group whose members are asked for, 0 the teacher's contacts.
        /// </summary>
        protected static async Task<RequestResult> AddNewRequestAsync(RequestType requestType, object data, Context context)
        {
            var model = JObject.FromObject(data);
            string requestUri = null, cacheKey = null;
            switch (requestType)
            {
                case RequestType.GetChatContacts:
                    var groupId = (long)model["group_id"];
                    requestUri = groupId == 0 ? AppConstant.GetContactsForChat : string.Format(AppConstant.GetContactsOfGroupForChat, groupId);
                    cacheKey = "get_contacts_chat_list";
                    break;
            }

            var result = await HttpClientHelper.RequestWebApiAsync(context, requestUri, RequestTypes.GetData);
            if (!result.Success)
            {
                return new RequestResult { State = RequestState.Failed, Message = result.Message };
            }
            BrimevelApp.Instance.Cache.Set(cacheKey, result.Content);
            return new RequestResult { State = RequestState.Success };
        }
    }
}
