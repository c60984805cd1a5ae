/*
 * Writes exceptions to logcat and reports them to the directory server, through two AddLog
 * extension methods: one for Java throwables and one for .NET exceptions, sharing a single message
 * format. Each picks a class and method name from the top stack frame and joins them with the
 * optional description and the exception message into one "---"-separated line logged under a
 * fixed tag. It then passes the names and message to PostErrorAsync, which sends them with the
 * logged-in academy's id as a form post on a background task and discards any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.Util;
using Java.Lang;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using SQLite;

namespace BRIMEVEL.AndroidApp.Student
{
    public static class ErrorManager
    {
        private const string TAG = "BRIMEVEL_Student_Error";

        /// <summary>
        /// Logs the innermost cause's first stack frame plus desc and message to logcat and reports
        /// them to the directory server; never throws.
        /// </summary>
        public static void AddLog(this Java.Lang.Throwable ex, string desc = null)
        {
            try
            {
                string classname = null;
                string methodName = null;

                try
                {
                    // Follows Cause links to the innermost throwable; the self-reference check
                    // stops at a throwable whose cause is itself.
                    Throwable rootCause = ex;
                    while (rootCause.Cause != null && rootCause.Cause != rootCause)
                        rootCause = rootCause.Cause;

                    try
                    {
                        // Each frame lookup has its own catch, so an empty stack trace leaves the
                        // name null and the builder below simply leaves that part out.
                        classname = rootCause.GetStackTrace()[0].ClassName;
                    }
                    catch { }

                    try
                    {
                        methodName = rootCause.GetStackTrace()[0].MethodName;
                    }
                    catch { }
                }
                catch { }

                // With class a.B, method run, no desc and message "boom", the text is "CalssName :
                // a.B---MethodName : run---Message : boom".
                Java.Lang.StringBuilder builder = new Java.Lang.StringBuilder();
                if (!string.IsNullOrEmpty(classname))
                {
                    builder.Append("CalssName : "); builder.Append(classname); builder.Append("---");
                }

                if (!string.IsNullOrEmpty(methodName))
                {
                    builder.Append("MethodName : "); builder.Append(methodName); builder.Append("---");
                }

                if (!string.IsNullOrEmpty(desc))
                {
                    builder.Append("Desc : "); builder.Append(desc); builder.Append("---");
                }

                if (!string.IsNullOrEmpty(ex.Message))
                {
                    builder.Append("Message : "); builder.Append(ex.Message);
                }

                Log.Error(TAG, builder.ToString());
                // Runs after Log.Error, so the logcat line is written even if building or sending
                // the report fails.
                PostErrorAsync(classname, methodName, ex.Message);
            }
            catch { }
        }

        /// <summary>
        /// Task.Run moves the table read and the network post off the caller's thread. The task is
        /// not awaited, so AddLog returns at once and callers never see the outcome.
        /// </summary>
        static void PostErrorAsync(string className, string methodName, string message)
        {
#pragma warning disable CS4014
            // Fire and forget: This task should not block the UI thread
            Task.Run(async () =>
             {
                 try
                 {
                     // With no row marked IsLogin, FirstOrDefault returns null, reading AcademyId
                     // throws, and the empty catch below drops the report. The -1 is sent only
                     // when the row's AcademyId is empty, and a non-numeric id makes int.Parse
                     // throw the same way.
                     int academyId = -1;
                     using (DB db = new DB())
                     {
                         string ac = db.Table<Tbl_Academy>().Select(x => new { x.IsLogin, x.AcademyId }).Where(x => x.IsLogin).FirstOrDefault().AcademyId;
                         if (!string.IsNullOrEmpty(ac))
                         {
                             academyId = int.Parse(ac);
                         }
                     }

                     HttpClientHandler handler = new HttpClientHandler();

                     using (var client = new HttpClient(handler))
                     {
                         var parameters = new Dictionary<string, string>
                     {
                         { "ClassName", className },
                         { "MethodName", methodName },
                         { "Message", message },
                         { "AcademyId", academyId.ToString() }
                     };

                         var encodedContent = new FormUrlEncodedContent(parameters);

                         // The response is not inspected; any status ends the task quietly.
                         HttpResponseMessage response = await client.PostAsync(AppConstant.BASESERVER_PATH + AppConstant.Post_Tbl_Error_To_Server, encodedContent);
                     }
                 }
                 catch
                 {
                 }
             });
#pragma warning restore CS4014
        }

        /// <summary>
        /// Counterpart of the Java overload. The class slot holds the top frame's source file name,
        /// which stays null without debug symbols. The method slot adds the line number, for
        /// example "Load --- Line : 42", or 0 when the line is unknown.
        /// </summary>
        public static void AddLog(this System.Exception ex, string desc = null)
        {
            string className = null;
            string methodName = null;

            try
            {
                var st = new System.Diagnostics.StackTrace(ex, true);
                // GetFrames may be null or empty for an exception that was never thrown, so it is
                // checked before indexing.
                if (st.GetFrames() != null && st.GetFrames().Length > 0)
                {
                    try
                    {
                        className = st.GetFrames()[0].GetFileName();
                    }
                    catch { }

                    try
                    {
                        methodName = st.GetFrames()[0].GetMethod().Name + " --- Line : " + st.GetFrame(0).GetFileLineNumber().ToString();
                    }
                    catch { }
                }
            }
            catch { }

            Java.Lang.StringBuilder builder = new Java.Lang.StringBuilder();
            if (!string.IsNullOrEmpty(className))
            {
                builder.Append("CalssName : "); builder.Append(className); builder.Append("---");
            }

            if (!string.IsNullOrEmpty(methodName))
            {
                builder.Append("MethodName : "); builder.Append(methodName); builder.Append("---");
            }

            if (!string.IsNullOrEmpty(desc))
            {
                builder.Append("Desc : "); builder.Append(desc); builder.Append("---");
            }

            if (!string.IsNullOrEmpty(ex.Message))
            {
                builder.Append("Message : "); builder.Append(ex.Message);
            }

            Log.Error(TAG, builder.ToString());
            PostErrorAsync(className, methodName, ex.Message);
        }
    }
}
