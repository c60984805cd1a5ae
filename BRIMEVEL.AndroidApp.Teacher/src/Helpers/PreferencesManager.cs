/*
 * Wraps one private SharedPreferences file that holds session and user settings in static members.
 * Each setter writes a single key with Apply. The token and cookie methods also copy the value
 * into fields on BrimevelApp.Instance. CurrentBranch and PortalPath cache their values in static
 * fields. When nothing is stored, they fall back to the Tbl_Academy row marked IsLogin in the
 * local database. For missing keys the getters return a default, usually an empty string, instead
 * of null.
 */
using System;
using Android.Content;
using BRIMEVEL.AndroidApp.Teacher.Database;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class PreferencesManager
    {
        /// <summary>
        /// Initialised on first use of the class, so BrimevelApp.Instance must already exist by then.
        /// </summary>
        private static ISharedPreferences preferences = BrimevelApp.Instance.GetSharedPreferences(AppConstant.USER_INFO_PATH, FileCreationMode.Private);

        public static void AddSessionToken(string token)
        {
            // Apply writes asynchronously, but later reads in this process already see the new
            // value. The token is also mirrored on BrimevelApp.
            preferences.Edit().PutString("Token", token).Apply();
            BrimevelApp.Instance.sessionToken = token;
        }

        public static void AddCookie(string cookie)
        {
            preferences.Edit().PutString(AppConstant.SESSION_COOKIE, cookie).Apply();
            BrimevelApp.Instance.userCookie = cookie;
        }

        public static string Cookie
        {
            get { return preferences.GetString(AppConstant.SESSION_COOKIE, ""); }
        }

        /// <summary>
        /// Returns null when no image is stored or the stored string is empty; otherwise the stored
        /// string is decoded with Utils.DecodeString64ToByte on every read.
        /// </summary>
        public static byte[] UserImage
        {
            get
            {
                var image = preferences.GetString(AppConstant.USER_IMAGE, "");
                if (string.IsNullOrEmpty(image))
                    return null;
                var res = Utils.DecodeString64ToByte(image);
                return res;
            }
        }

        public static string StandardCode
        {
            get => preferences.GetString(AppConstant.PrefrencesKey.STANDARD_CODE, "");
            set => preferences.Edit().PutString(AppConstant.PrefrencesKey.STANDARD_CODE, value).Apply();
        }

        /// <summary>
        /// Builds a new model on each read from the stored StandardCode and the app's fixed user
        /// type.
        /// </summary>
        public static Models.CurrentUserModel CurrentUser => new Models.CurrentUserModel { PersonID = StandardCode, GroupID = AppConstant.AppUserType };

        public static string FullName
        {
            get => preferences.GetString(AppConstant.PrefrencesKey.FULL_NAME, "");
            set => preferences.Edit().PutString(AppConstant.PrefrencesKey.FULL_NAME, value).Apply();
        }


        public static string ServerDate
        {
            // When nothing is stored, the default is computed from the device clock via ToShamsi
            // on each read and is not saved.
            get => preferences.GetString(AppConstant.SERVER_DATE, DateTime.Now.ToShamsi());
            set => preferences.Edit().PutString(AppConstant.SERVER_DATE, value).Apply();
        }

        public static string SessionToken
        {
            // Reads only the stored value, not the copy held on BrimevelApp.Instance.
            get { return preferences.GetString("Token", ""); }

        }

        public static void ClearSessionToken()
        {
            // The keys are overwritten with empty strings rather than removed, so the getters
            // return the same empty value either way.
            preferences.Edit().PutString("Token", "").Apply();
            BrimevelApp.Instance.sessionToken = "";
            preferences.Edit().PutString(AppConstant.SESSION_COOKIE, "").Apply();
            BrimevelApp.Instance.userCookie = "";
        }

        public static string UserImageString
        {
            get
            {
                var image = preferences.GetString(AppConstant.USER_IMAGE, "");
                return image;
            }
            set
            {
                preferences.Edit().PutString(AppConstant.USER_IMAGE, value).Apply();
            }
        }

        public static bool IsMultiAcademy
        {
            get => preferences.GetBoolean(AppConstant.IS_MULTI_ACADEMY, false);
            set => preferences.Edit().PutBoolean(AppConstant.IS_MULTI_ACADEMY, value).Apply();
        }

        public static string ServerSmsNumber
        {
            get => preferences.GetString(AppConstant.SMS_SERVER_PHONE, "");
            set => preferences.Edit().PutString(AppConstant.SMS_SERVER_PHONE, value).Apply();
        }

        /// <summary>
        /// -1 marks the cache as not yet loaded.
        /// </summary>
        private static long currentBranch = -1;
        public static long CurrentBranch
        {
            get
            {
                if (currentBranch == -1)
                {
                    // The lookup order is the cached field, then the stored preference, then the
                    // logged-in academy row. A BranchId of 0 from the database becomes 1. That
                    // database result is cached in memory but not written back. When no row has
                    // IsLogin, the field stays -1, so the next read tries again.
                    currentBranch = preferences.GetLong(AppConstant.CurrentBranch, -1);
                    if (currentBranch == -1)
                    {
                        using (DB database = new DB())
                        {
                            var academy = database.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                            if (academy != null)
                            {
                                currentBranch = academy.BranchId;
                                if (currentBranch == 0)
                                    currentBranch = 1;
                            }
                            
                        }
                    }
                }
                return currentBranch;
            }
            set
            {
                if (value == currentBranch)
                    return;
                currentBranch = value;
                preferences.Edit().PutLong(AppConstant.CurrentBranch, value).Apply();
            }
        }

        /// <summary>
        /// An empty value means not yet loaded; the getter fills it from preferences first, then
        /// from the database.
        /// </summary>
        private static string portalPath = "";
        public static string PortalPath
        {
            get
            {
                if (string.IsNullOrEmpty(portalPath))
                {
                    portalPath = preferences.GetString(AppConstant.PORTAL_PATH, "");
                    if (string.IsNullOrEmpty(portalPath))
                    {
                        using (DB database = new DB())
                        {
                            var academy = database.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                            if (academy != null)
                            {
                                portalPath = academy.PortalUrl;
                                // Unlike CurrentBranch, a URL found in the database is saved to
                                // preferences.
                                preferences.Edit().PutString(AppConstant.PORTAL_PATH, portalPath).Apply();
                            }
                        }
                    }
                }
                // If neither source has a URL, a built-in default is used; it is cached but not
                // saved.
                if (string.IsNullOrEmpty(portalPath))
                    portalPath = "https://portal.example/";

                if (portalPath.StartsWith("http://") && !portalPath.Contains("http://192.168.") && !AppConstant.IsTest)
                {
                    portalPath = portalPath.Replace("http://", "https://");
                    preferences.Edit().PutString(AppConstant.PORTAL_PATH, portalPath).Apply();
                }

                return portalPath;
            }
            set
            {
                // In test builds the given value is ignored: a fixed test address is cached and
                // nothing is saved.
                if (AppConstant.IsTest)
                {
                    portalPath = "http://10.10.1.169:8586/";
                    return;
                }
                portalPath = value;
                if (!string.IsNullOrEmpty(portalPath) && portalPath.StartsWith("http://") && !AppConstant.IsTest)
                {
                    portalPath = portalPath.Replace("http://", "https://");
                }

                preferences.Edit().PutString(AppConstant.PORTAL_PATH, portalPath).Apply();
            }
        }

        public static string Language
        {
            get
            {
                // The device language is only the default; a stored value takes precedence.
                var defaultLanguage = MyContextWrapper.GetDeviceLanguage();
                return preferences.GetString(AppConstant.LANGUAGE, defaultLanguage);
            }
            set => preferences.Edit().PutString(AppConstant.LANGUAGE, value).Apply();
        }

        /// <summary>
        /// True only for language codes that begin with fa, such as fa or fa-IR.
        /// </summary>
        public static bool IsRtl => Language.StartsWith("fa");

    }
}
