/*
 * Sets up app-wide state when the Android process starts and keeps the signed-in session's token
 * or cookie in memory for the rest of the app. OnCreate clears the stored token and creates the
 * academy and settings tables. If a saved userinfo file exists, it then restores either a cookie
 * or a session token, depending on a login type read from settings or worked out once by probing
 * the portal's login endpoint. Other code reaches sessionToken and userCookie through the static
 * Instance set in OnCreate, and IsUserLogin and CreateTokenObj read them from there. A Java timer
 * flags the app as in the background when StopActivityTransitionTimer is not called within two
 * seconds of StartActivityTransitionTimer.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using SQLite;
using Welvozo.MatisseLib.Internals.Utils;
using System.IO;
using Android.Locations;
using System.Linq;
using System.IO.Compression;
using BRIMEVEL.AndroidApp.Student.Models;
using System.Net.Http;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student
{
    [Application(LargeHeap = true, HardwareAccelerated = true, SupportsRtl = true, UsesCleartextTraffic = true,
                Icon = "@mipmap/ic_launcher", Label = "@string/app_name", Theme = "@style/AppTheme")]
    public class BrimevelApp : Android.App.Application
    {
        static BrimevelApp instance;
        /// <summary>
        /// True only when some Tbl_Academy row has IsLogin set and an in-memory token or cookie is
        /// non-empty; the table is queried through a new DB on every read. It reads the fields
        /// through the static Instance rather than this, so it needs OnCreate to have run.
        /// </summary>
        public bool IsUserLogin
        {
            get
            {
                using (DB db = new DB())
                {
                    var accountList = db.Table<Tbl_Academy>();
                    if (accountList.Where(x => x.IsLogin).Any())
                    {
                        if (!string.IsNullOrEmpty(Instance.sessionToken) || !string.IsNullOrEmpty(Instance.userCookie))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Both start empty, and OnCreate sets at most one of them from the userinfo file,
        /// depending on the login type. SaveSessionToken and CheckSessionCookie write to
        /// PreferencesManager and leave these fields as they are.
        /// </summary>
        public string sessionToken = "";
        public string userCookie = "";

        /// <summary>
        /// Set by StartActivityTransitionTimer and cancelled by StopActivityTransitionTimer; a Java
        /// Timer cannot be scheduled again after Cancel, so each start builds a new timer and task.
        /// </summary>
        private Java.Util.Timer mActivityTransitionTimer;
        private Java.Util.TimerTask mActivityTransitionTimerTask;
        public bool IsInBackground = false;
        /// <summary>
        /// Delay in milliseconds before the pending task marks the app as in the background.
        /// </summary>
        private long MAX_ACTIVITY_TRANSITION_TIME_MS = 2000;

        protected BrimevelApp(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Set before anything else so that Instance, and IsUserLogin which reads through it,
            // work for any code running after startup.
            instance = this;

            // A token left in preferences from an earlier run is dropped; a credential comes back
            // below only if the userinfo file exists.
            PreferencesManager.ClearSessionToken();

            // Creating both tables at startup gives later queries, such as IsUserLogin's, an
            // existing schema; Tbl_Settings rows get auto-incremented primary keys.
            using (DB db = new DB())
            {
                db.CreateTable<Tbl_Academy>();
                db.CreateTable<Tbl_Settings>(CreateFlags.AutoIncPK);
            }

            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            string userInfoPath = System.IO.Path.Combine(path, "userinfo");

            if (System.IO.File.Exists(userInfoPath))
            {
                // The file holds three CRLF-separated lines: credential, full name, standard code.
                // Fewer lines make userInfoLines[1] or userInfoLines[2] throw.
                string[] userInfoLines = System.Text.RegularExpressions.Regex.Split(System.IO.File.ReadAllText(userInfoPath), "\r\n");

                string loginType = Settings.GetValue(SettingsKeys.LoginType);

                // A stored value equal to the string "null" sends the code through a one-time
                // probe that decides the login type and saves it.
                if (loginType == "null")
                {
                    //LoginType cookie/token
                    string url = PreferencesManager.PortalPath + "Api/Login/Login";
                    var handler = new HttpClientHandler();

                    using (HttpClient client = new HttpClient(handler))
                    {
                        // The empty POST blocks on .Result so the login type is known before the
                        // credential is restored below. A 404 from Api/Login/Login means cookie,
                        // and any other status means token. Nothing here catches a failed request,
                        // so it throws out of OnCreate.
                        var responseMessage = client.PostAsync(url, null).Result;
                        if (responseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
                        {
                            loginType = "cookie";
                        }
                        else
                        {
                            loginType = "token";
                        }

                        // Saving the result lets later launches skip the probe.
                        Settings.SetValue(SettingsKeys.LoginType, loginType);
                    }
                }

                // Any other value, "token" included, restores the first line as a session token
                // instead.
                if (loginType == "cookie")
                {
                    PreferencesManager.AddCookie(userInfoLines[0]);
                    PreferencesManager.FullName = userInfoLines[1];
                    PreferencesManager.StandardCode = userInfoLines[2];
                    userCookie = PreferencesManager.Cookie;
                }
                else
                {
                    PreferencesManager.AddSessionToken(userInfoLines[0]);
                    PreferencesManager.FullName = userInfoLines[1];
                    PreferencesManager.StandardCode = userInfoLines[2];
                    sessionToken = PreferencesManager.SessionToken;
                }
            }

            // Installs a VM policy built with no detections enabled, replacing any earlier VM
            // policy.
            var builder = new Android.OS.StrictMode.VmPolicy.Builder();
            Android.OS.StrictMode.SetVmPolicy(builder.Build());
        }

        /// <summary>
        /// Null until OnCreate has run.
        /// </summary>
        public static BrimevelApp Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Prefers a Token response header and stores only its first value. When that header is
        /// absent, it falls back to reading a session cookie.
        /// </summary>
        public void SaveSessionToken(System.Net.Http.Headers.HttpResponseHeaders h)
        {
            if (h.TryGetValues("Token", out var headerValues))
            {
                PreferencesManager.AddSessionToken(headerValues.ToArray()[0]);
            }
            else
            {
                CheckSessionCookie(h);
            }
        }

        public void CheckSessionCookie(System.Net.Http.Headers.HttpResponseHeaders h)
        {
            try
            {
                // Copies the headers into a dictionary so the cookie header can be looked up by
                // its exact key; only the first value of that header is examined.
                Dictionary<string, string[]> d = h.ToDictionary(p => p.Key, q => q.Value.ToArray());
                if (d.ContainsKey(AppConstant.SET_COOKIE_KEY))
                {
                    if (d[AppConstant.SET_COOKIE_KEY][0].StartsWith(AppConstant.SESSION_COOKIE))
                    {
                        string the_cookie = d[AppConstant.SET_COOKIE_KEY][0];
                        if (the_cookie.Length > 0)
                        {
                            // Keeps only the value of the first name=value pair. For "name=abc;
                            // path=/", the split on ';' gives "name=abc", and the split on '='
                            // gives "abc", which is stored. A pair with no '=' throws, and the
                            // catch below logs it.
                            string[] splits = the_cookie.Split(';');
                            string[] expSplits = splits[0].Split('=');
                            the_cookie = expSplits[1];
                            PreferencesManager.AddCookie(the_cookie);
                        }
                    }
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

        public void CancelPendingRequests()
        {

        }

        /// <summary>
        /// The calls that come back as the student's models.
        /// </summary>
        public Apis.StudentApi Api { get; } = new Apis.StudentApi();

        /// <summary>
        /// The academy's portal, which also answers the anonymous (Api/Anonymus) calls.
        /// </summary>
        public string BaseUrl => PreferencesManager.PortalPath;

        /// <summary>
        /// The key the directory service knows this build by: the build's coded academy id.
        /// </summary>
        public string StudentAppKey => SpecialApp.NumericCodedAcademyId;
        /// <summary>
        /// Returns the same coded academy id as StudentAppKey.
        /// </summary>
        public string ParentAppKey => SpecialApp.NumericCodedAcademyId;

        /// <summary>
        /// An anonymous call's body: the request's own fields and the session's Token.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject CreateTokenObj<T>(T request = default)
        {
            // A null request yields a body holding only Token. A non-empty session token is sent
            // in preference to the cookie; otherwise the cookie is sent, which may itself be
            // empty.
            var obj = request == null ? new Newtonsoft.Json.Linq.JObject() : Newtonsoft.Json.Linq.JObject.FromObject(request);
            obj["Token"] = string.IsNullOrEmpty(sessionToken) ? userCookie : sessionToken;
            return obj;
        }

        /// <summary>
        /// The server no longer knows the session: it is forgotten and the user signs in again.
        /// </summary>
        public void OnUnAuthorized()
        {
            PreferencesManager.ClearSessionToken();
            var intent = new Intent(this, typeof(Screens.LoginActivity));
            // ClearTask with NewTask opens the login screen in a fresh task and removes the
            // existing activities; NewTask is required when starting an activity from an
            // application context.
            intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(intent);
        }
		
        /// <summary>
        /// Schedules a one-shot task that sets IsInBackground after 2000 ms unless
        /// StopActivityTransitionTimer cancels it first. Each call overwrites both fields with new
        /// objects.
        /// </summary>
        public void StartActivityTransitionTimer()
        {
            this.mActivityTransitionTimer = new Java.Util.Timer();
            this.mActivityTransitionTimerTask = new MyTimerTask(this);
            this.mActivityTransitionTimer.Schedule(this.mActivityTransitionTimerTask,
                    MAX_ACTIVITY_TRANSITION_TIME_MS);
        }

        /// <summary>
        /// Cancels any pending task and clears IsInBackground, so the app counts as in the
        /// foreground whether or not the timer had already fired.
        /// </summary>
        public void StopActivityTransitionTimer()
        {
            if (this.mActivityTransitionTimerTask != null)
            {
                this.mActivityTransitionTimerTask.Cancel();
            }

            if (this.mActivityTransitionTimer != null)
            {
                this.mActivityTransitionTimer.Cancel();
            }

            this.IsInBackground = false;
        }

        private class MyTimerTask : Java.Util.TimerTask
        {
            BrimevelApp _context;
            public MyTimerTask(BrimevelApp context)
            {
                _context = context;
            }
            /// <summary>
            /// Runs on the Timer's own background thread, so IsInBackground is written from that
            /// thread rather than the UI thread.
            /// </summary>
            public override void Run()
            {
                if (_context != null)
                {
                    _context.IsInBackground = true;
                }
            }
        }
    }
}
