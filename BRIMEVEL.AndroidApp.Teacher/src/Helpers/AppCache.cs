using System.Collections.Concurrent;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// Replies kept in memory for the app's run, by key (BrimevelApp.Cache); null for a key never set.
    /// </summary>
    public class AppCache
    {
        readonly ConcurrentDictionary<string, string> items = new ConcurrentDictionary<string, string>();

        public string Get(string key)
        {
            return items.TryGetValue(key, out string value) ? value : null;
        }

        public void Set(string key, string value)
        {
            items[key] = value;
        }
    }
}
