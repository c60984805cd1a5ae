/*
 * Caches string data in the local Tbl_Cache table with an expiry time, but only for keys that have
 * a lifetime in seconds in the static cacheInfo map. Set stores or refreshes an entry so that it
 * expires at the current time plus that lifetime, and TryGet returns the stored data while it is
 * still inside that window. Both refuse keys that are not in the map. TryGet also reports through
 * allowCache whether the key can be cached at all, which is separate from whether a usable entry
 * was found.
 */
using BRIMEVEL.AndroidApp.Student.Database;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Helpers.DB_Helper
{
    /// <summary>
    /// جدول کش برای گزارشات آنلاین
    /// </summary>
    public class DbCache
    {
        #region ==========  Fields...
        /// <summary>
        /// Maps a cache key to its lifetime in seconds; a key missing here is treated as not
        /// cacheable by both Set and TryGet.
        /// </summary>
        static ConcurrentDictionary<string, long> cacheInfo;
        #endregion

        #region ========== Constractor...

        /// <summary>
        /// جدول کش کلاس
        /// </summary>
        static DbCache()
        {
            try
            {
                using var dbBase = new DB();
                dbBase.CreateTable<Tbl_Cache>();
                cacheInfo = new ConcurrentDictionary<string, long>();
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        #endregion

        #region ========== Main Methods...

        /// <summary>
        /// ثبت اطلاعات جدول
        /// </summary>
        public static bool Set(string key, string val)
        {
            try
            {
                // اگر قابل تعریف نبوده
                if (!cacheInfo.TryGetValue(key, out long cacheSecondsExpiration))
                    return false;

                using var dbBase = new DB();
                var tbl = dbBase.Table<Tbl_Cache>().SingleOrDefault(x => x.Key == key);
                if (tbl == null)
                {
                    tbl = new Tbl_Cache()
                    {
                        Key = key,
                        Data = val,
                        ExpireTime = DateTime.Now.AddSeconds(cacheSecondsExpiration),
                    };
                    dbBase.Insert(tbl);
                }
                else
                {
                    tbl.Data = val;
                    // Rewriting the expiry on each Set restarts the full window from now.
                    tbl.ExpireTime = DateTime.Now.AddSeconds(cacheSecondsExpiration);
                    dbBase.Update(tbl);
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);

                return false;
            }
        }

        /// <summary>
        /// پگیری اطلاعات جدول
        /// </summary>
        public static bool TryGet(string key, out string val, out bool allowCache)
        {
            val = null;
            allowCache = false;
            
            try
            {
                // اگر قابل تعریف نبوده
                if (!cacheInfo.TryGetValue(key, out long cacheSecondsExpiration))
                    return false;

                // Set before the lookup, so a caller can tell a cacheable key with no usable entry
                // (false, allowCache true) from a key that cannot be cached (false, allowCache
                // false).
                allowCache = true;

                using var dbBase = new DB();
                var tbl = dbBase.Table<Tbl_Cache>().SingleOrDefault(x => x.Key == key);
                if (tbl == null)
                    return false;

                // Example with a 60 second lifetime: an expiry 30 s ahead gives 30 and a hit; 90 s
                // ahead is more than the lifetime and misses; 5 s in the past gives -5 and misses.
                var secondsRest = (tbl.ExpireTime - DateTime.Now).TotalSeconds;
                // اگر انقضا طولانی بود و یا از تاریخ خاتمه گذشته بود فراخوانی می شود
                if (secondsRest > cacheSecondsExpiration
                    || secondsRest <= 0)
                    return false;

                val = tbl.Data;

                return true;
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                return false;
            }
        }
        #endregion
    }
}
