/*
 * Registers this device with the portal for push messages. SendDeviceInfoToServerAsync posts the
 * device id, the Firebase token, a description of the device and the Firebase project id as a
 * form. It remembers the token once the post succeeds, so later calls with the same token send
 * nothing. The helper methods catch their platform failures and return some text instead, so the
 * post can still go out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;

namespace BRIMEVEL.AndroidApp.Teacher
{
    public class MyFirebaseIIDService
    {
        private const string TAG = "MyFirebaseIIDService";

        /// <summary>
        /// The last token the portal accepted. It is static, so it lasts only for the process, and
        /// after an app restart the token is sent again.
        /// </summary>
        private static string _firebaseToken = "";

        public async static Task SendDeviceInfoToServerAsync(Context context, ContentResolver contentResolver)
        {
            try
            {
                // Nothing is sent before a standard code is stored or before a token has arrived;
                // OnNewToken calls this again when a token does arrive.
                if (string.IsNullOrEmpty(PreferencesManager.StandardCode)) { return; }

                if (Utils.FirebaseToken == null || Utils.FirebaseToken == "") { return; }

                if (_firebaseToken == Utils.FirebaseToken) { return; }

                string url = AppConstant.PostDeviceInfoToServer;
                string deviceId = MyFirebaseIIDService.GetDeviceID(contentResolver);
                string deviceInfo = MyFirebaseIIDService.GetDeviceInfo(context);
                string firebaseProjectId = MyFirebaseIIDService.GetFirebaseProjectId();
                // These are posted as form fields by PostDataByDictionary. CodedParentId is added
                // below only in the parent app, and only when the signed-in academy row has a Me
                // code.
                Dictionary<string, string> myDictionary = new Dictionary<string, string>
                {
                        { "DeviceId", deviceId},
                        { "FirebaseToken", Utils.FirebaseToken},
                        { "PlatformId", "4" },
                        { "DeviceInfo", deviceInfo},
                        { "FirebaseProjectId", firebaseProjectId}
                };

                if (AppConstant.IsAppParent)
                {
                    using (DB db = new DB())
                    {
                        string meCode = null;
                        // A failed table read counts as no code, so the device info is still
                        // posted without it.
                        try
                        {
                            meCode = db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => x.Me).FirstOrDefault();
                        }
                        catch
                        {
                            meCode = null;
                        }

                        if (!string.IsNullOrEmpty(meCode))
                        {
                            myDictionary.Add("CodedParentId", meCode);
                        }
                    }
                }

                // Only a successful post records the token, so a failed post is tried again on the
                // next call.
                var postDataObj = await HttpClientHelper.RequestWebApiAsync(context, url, RequestTypes.PostDataByDictionary, null, myDictionary);
                if (postDataObj.Success)
                {
                    _firebaseToken = Utils.FirebaseToken;
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ex.AddLog();
            }
            catch (Exception ex)
            {
                ex.AddLog();
            }
        }

        /// <summary>
        /// Returns an empty text when the Firebase app or its options cannot be read.
        /// </summary>
        public static String GetFirebaseProjectId()
        {
            try
            {
                return Firebase.FirebaseApp.Instance.Options.ProjectId;
            }
            catch (Exception ex)
            {
                ex.AddLog();
                return "";
            }
        }

        /// <summary>
        /// The Android id with an "android_" prefix. On failure the id becomes a prefix plus the
        /// exception message, so the post still carries a device id.
        /// </summary>
        public static String GetDeviceID(ContentResolver contentResolver)
        {
            try
            {
                return "android_" + Android.Provider.Settings.Secure.GetString(contentResolver, Android.Provider.Settings.Secure.AndroidId);
            }
            catch (Java.Lang.Exception ex)
            {
                return "android_java_exception_" + ex.Message;
            }
            catch (Exception ex)
            {
                return "android_exception_" + ex.Message;
            }
        }

        /// <summary>
        /// Builds a dash-separated description that starts with Android, such as
        /// Android-SDK:…-Device:…-Model:…. Each part sits in its own try, and an empty property is
        /// skipped, so a failing or empty property drops only its own part.
        /// </summary>
        public static String GetDeviceInfo(Context context)
        {
            StringBuilder builder = new StringBuilder("Android");

            try
            {
                if (!string.IsNullOrEmpty(Android.OS.Build.VERSION.BaseOs))
                {
                    builder.Append("-OS version:");
                    builder.Append(Android.OS.Build.VERSION.BaseOs);
                }
            }
            catch { }

            try
            {
                builder.Append("-SDK:");
                builder.Append(Android.OS.Build.VERSION.SdkInt);
            }
            catch { }

            try
            {
                if (!string.IsNullOrEmpty(Android.OS.Build.Device))
                {
                    builder.Append("-Device:");
                    builder.Append(Android.OS.Build.Device);
                }
            }
            catch { }

            try
            {
                if (!string.IsNullOrEmpty(Android.OS.Build.Model))
                {
                    builder.Append("-Model:");
                    builder.Append(Android.OS.Build.Model);
                }
            }
            catch { }

            try
            {
                if (!string.IsNullOrEmpty(Android.OS.Build.Product))
                {
                    builder.Append("-Product:");
                    builder.Append(Android.OS.Build.Product);
                }
            }
            catch { }

            try
            {
                string version = "21.1.0";
                builder.Append("-AppVersion:");
                builder.Append(version);
            }
            catch { }

            return builder.ToString();
        }
    }
}
