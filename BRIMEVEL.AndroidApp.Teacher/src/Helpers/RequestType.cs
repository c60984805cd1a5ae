using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// The requests BaseActivity.AddNewRequestAsync sends; each keeps its reply in the app's
    /// cache under its own key.
    /// </summary>
    public enum RequestType
    {
        /// <summary>
        /// The contacts the teacher can chat with, or the members of a group; key
        /// "get_contacts_chat_list".
        /// </summary>
        GetChatContacts,
    }

    public enum RequestState
    {
        Success,
        Failed,
    }

    /// <summary>
    /// The outcome of AddNewRequestAsync; the reply itself is in the cache.
    /// </summary>
    public class RequestResult
    {
        public RequestState State { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Reads a cached reply: Items is the reply as T, or the default of T when nothing was cached.
    /// </summary>
    public static class JsonItemHelper
    {
        public static JsonItem<T> DeserializeObject<T>(string json)
        {
            return new JsonItem<T> { Items = string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json) };
        }
    }

    public class JsonItem<T>
    {
        public T Items { get; set; }
    }
}
