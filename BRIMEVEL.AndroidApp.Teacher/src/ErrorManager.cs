/*
 * Extension methods that log an exception as one error line under a fixed tag, one for Java
 * throwables and one for .NET exceptions, plus helpers that log a failure and show it as a toast.
 * Each AddLog builds the line from optional parts (class, method, description, message), adds each
 * only when it is present, and separates them with "---". Errors while reading stack frames are
 * swallowed, so a missing or empty trace only leaves those parts out.
 */
using System;
using Android.Util;
using Java.Lang;
using Android.Content;
using Android.Widget;

namespace BRIMEVEL.AndroidApp.Teacher
{
    public static class ErrorManager
    {
        private const string TAG = "BRIMEVEL_Teacher_Error";

        public static void AddLog(this Java.Lang.Throwable ex, string desc = null)
        {
            try
            {
                string classname = null;
                string methodName = null;

                try
                {
                    // Walks the cause chain to the deepest cause; the self-check stops a throwable
                    // whose cause is itself from looping forever.
                    Throwable rootCause = ex;
                    while (rootCause.Cause != null && rootCause.Cause != rootCause)
                        rootCause = rootCause.Cause;

                    try
                    {
                        // The root cause's top frame names where it was first thrown; an empty
                        // trace throws here and the name stays null.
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

                // Example: class "a.B", method "run", no desc and message "boom" give "CalssName :
                // a.B---MethodName : run---Message : boom".
                Log.Error(TAG, builder.ToString());
            }
            catch { }
        }

        public static void AddLog(this System.Exception exception, string desc = null)
        {
            string className = null;
            string methodName = null;

            try
            {
                // Frame 0 is the method that threw. Passing true reads file names and line numbers
                // where debug symbols allow; without them GetFileName gives null and that part is
                // left out.
                var st = new System.Diagnostics.StackTrace(exception, true);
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

            if (!string.IsNullOrEmpty(exception.Message))
            {
                builder.Append("Message : "); builder.Append(exception.Message);
            }

            Log.Error(TAG, builder.ToString());
        }

        /// <summary>
        /// Tells the user that a request failed: the text is logged and shown in a long toast.
        /// </summary>
        public static void FailWithToast(Context context, string message)
        {
            // A null message is logged as an empty string.
            Log.Error(TAG, message ?? "");
            Toast.MakeText(context, message, ToastLength.Long).Show();
        }

        public static void FailWithToast(Context context, int messageResId)
        {
            // Looks the text up in the context's resources and hands it to the string overload.
            FailWithToast(context, context.GetString(messageResId));
        }
    }
}
