/*
 * Exposes the student's session and settings as static properties over one private
 * SharedPreferences file, with a few values read from the local academy table. Writes use Apply,
 * so they take effect in memory at once and reach disk asynchronously. CurrentBranch and
 * PortalPath keep static caches, filled first from preferences and then from the logged-in
 * Tbl_Academy row, and kept in step by their setters. The session token and cookie are mirrored
 * onto BrimevelApp.Instance. Most string getters default to an empty string.
 */
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Database;
using System;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class PreferencesManager
    {
        /// <summary>
        /// Initialised on first use of the class, so BrimevelApp.Instance must already exist by then.
        /// </summary>
        private static ISharedPreferences preferences = BrimevelApp.Instance.GetSharedPreferences(AppConstant.USER_INFO_PATH, FileCreationMode.Private);
        private static long currentBranch = -1;

        public static void AddSessionToken(string token)
        {
            // Apply writes to disk asynchronously, while the in-memory copy on BrimevelApp updates
            // immediately.
            preferences.Edit().PutString("Token", token).Apply();
            BrimevelApp.Instance.sessionToken = token;
        }

        /// <summary>
        /// Same pattern as AddSessionToken: persists the cookie and updates the in-memory copy on
        /// BrimevelApp.
        /// </summary>
        public static void AddCookie(string cookie)
        {
            preferences.Edit().PutString(AppConstant.SESSION_COOKIE, cookie).Apply();
            BrimevelApp.Instance.userCookie = cookie;
        }

        public static string StandardCode
        {
            get {
                return preferences.GetString(AppConstant.STUDENT_CODE, "");
            }
            set {
                preferences.Edit().PutString(AppConstant.STUDENT_CODE, value).Apply();
            }
        }

        public static string FullName
        {
            get
            {
              return  preferences.GetString(AppConstant.USER_NAME, "");
            }
            set
            {
                preferences.Edit().PutString(AppConstant.USER_NAME, value).Apply();
            }
        }

        /// <summary>
        /// Read-only here; written by AddSessionToken and emptied by ClearSessionToken.
        /// </summary>
        public static string SessionToken
        {
            get
            {
                return preferences.GetString("Token", "");
            }
           
        }

        public static string Cookie
        {
            get
            {
                return preferences.GetString(AppConstant.SESSION_COOKIE, "");
            }
        }

        /// <summary>
        /// Writes empty strings rather than removing the keys, so SessionToken and Cookie then read
        /// as "".
        /// </summary>
        public static void ClearSessionToken()
        {
            preferences.Edit().PutString("Token", "").Apply();
            BrimevelApp.Instance.sessionToken = "";
            preferences.Edit().PutString(AppConstant.SESSION_COOKIE, "").Apply();
            BrimevelApp.Instance.userCookie = "";
        }

        public static string ServerDate
        {
            get
            {
                 // With no stored date, returns today's date as formatted by Extentions.ToShamsi,
                 // without saving it.
                 return preferences.GetString(AppConstant.SERVER_DATE, Extentions.ToShamsi(DateTime.Now));
            }
            set
            {
                preferences.Edit().PutString(AppConstant.SERVER_DATE, value).Apply();
            }
        }

        public static string ApiVersion
        {
            get
            {
                return preferences.GetString("ApiVersion", "");
            }
            set
            {
                preferences.Edit().PutString("ApiVersion", value).Apply();
            }
        }

        public static bool IsMultiAcademy
        {
            get
            {
                return preferences.GetBoolean(AppConstant.IS_MULTI_ACADEMY, false);
            }
            set
            {
                preferences.Edit().PutBoolean(AppConstant.IS_MULTI_ACADEMY, value).Apply();
            }
        }

        /// <summary>
        /// The signed-in user's id: the Me of the academy row that is logged in.
        /// </summary>
        public static string UserId
        {
            get
            {
                // Same query as Parent.CodedParentId, but database errors propagate here; returns
                // null when no row is logged in.
                using (DB db = new DB())
                {
                    return db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => x.Me).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Whether the student has a payment page left to pay.
        /// </summary>
        public static bool HasPendingPaymentPage
        {
            get
            {
                return preferences.GetBoolean(nameof(HasPendingPaymentPage), false);
            }
            set
            {
                preferences.Edit().PutBoolean(nameof(HasPendingPaymentPage), value).Apply();
            }
        }

        public static string ServerSmsNumber
        {
            get
            {
                return preferences.GetString(AppConstant.SMS_SERVER_PHONE, "");
            }
            set
            {
                preferences.Edit().PutString(AppConstant.SMS_SERVER_PHONE, value).Apply();
            }
        }

        /// <summary>
        /// A cache value of -1 means unknown. The getter tries preferences, then the BranchId of
        /// the logged-in academy row. That database result is cached but not written to
        /// preferences, and if nothing is found the value stays -1 and the lookup repeats on the
        /// next read.
        /// </summary>
        public static long CurrentBranch
        {
            get
            {
                if (currentBranch == -1)
                {
                    currentBranch = preferences.GetLong(AppConstant.CurrentBranch, -1);
                    if (currentBranch == -1)
                    {
                        using (DB db = new DB())
                        {
                            Tbl_Academy currentRow = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                            if (currentRow != null)
                            {
                                currentBranch = currentRow.BranchId;
                            }
                        }
                    }
                }
                return currentBranch;
            }
            set
            {
                // Skips the write when the value equals the cache.
                if (value == currentBranch)
                {
                    return;
                }
                currentBranch = value;
                preferences.Edit().PutLong(AppConstant.CurrentBranch, value).Apply();
            }
        }

        static string portalPath = "";
        /// <summary>
        /// Getter order: the static cache, then preferences, then the logged-in academy's PortalUrl
        /// (saved to preferences when found), then a built-in default URL.
        /// </summary>
        public static string PortalPath
        {
            get {

                if (string.IsNullOrEmpty(portalPath))
                {
                    portalPath = preferences.GetString(AppConstant.PORTAL_PATH, "");
                    if (string.IsNullOrEmpty(portalPath))
                    {
                        using (DB db = new DB())
                        {
                            var info = db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => new { x.PortalUrl }).FirstOrDefault();
                            if (info != null)
                            {
                                portalPath = info.PortalUrl;
                                preferences.Edit().PutString(AppConstant.PORTAL_PATH, portalPath).Apply();
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(portalPath))
                {
                    portalPath = "https://portal.example/";
                }

                if (portalPath.StartsWith("http://") && !portalPath.Contains("http://192.168."))
                {
                    portalPath = portalPath.Replace("http://", "https://");
                    preferences.Edit().PutString(AppConstant.PORTAL_PATH, portalPath).Apply();
                }
                return portalPath;
            }
            set
            {
                // In test builds the setter ignores value and points the cache at a fixed local
                // HTTP address without saving it, so after a process restart the getter reads
                // preferences again.
                if (AppConstant.IsTest)
                {
                    portalPath = "http://192.168.10.48:8585/";
                    return;
                }

                portalPath = value;
                if (!string.IsNullOrEmpty(portalPath) && portalPath.StartsWith("http://"))
                {
                    portalPath = portalPath.Replace("http://", "https://");
                }
                preferences.Edit().PutString(AppConstant.PORTAL_PATH, portalPath).Apply();
            }
        }

        public static string Language
        {
            get {
                // A stored language takes priority; the device language ("fa" or "en") is only the
                // default when none is stored, and it is recomputed on every read.
                string language = MyContextWrapper.GetDeviceLanguage();
                return preferences.GetString(AppConstant.LANGUAGE, language);
            }
            set {
                preferences.Edit().PutString(AppConstant.LANGUAGE, value).Apply();
            }
        }

        public static bool IsRtl
        {
            get {
                // True for any language code starting with "fa", such as "fa" or "fa-IR"; false
                // for everything else, including "en".
                return Language.StartsWith("fa");
            }
        }

    }
}
