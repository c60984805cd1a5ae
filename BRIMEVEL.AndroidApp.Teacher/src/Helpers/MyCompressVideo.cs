/*
 * Runs SiliCompressor video compression on the AsyncTask background thread. It passes the result
 * string to the callback on the UI thread, or null when a URISyntaxException occurred.
 */
using Android.Content;
using Android.OS;
using Iceteck.SiliCompressorrLib;
using Java.IO;
using Java.Net;
using System;
using Xamarin.Essentials;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class MyCompressVideo : AsyncTask<string, string, string>{

        Context context;
        Action<string> callback;
        public MyCompressVideo(Context context, Action<string> callback)
        {
            this.context = context;
            this.callback = callback;
        }
        protected override string RunInBackground(string[] @params)
        {
            string result = null;

            try
            {
                // The first two execute arguments are passed on unchanged. Other exception types
                // are not caught here.
                result = SiliCompressor.With(context)
                                       .CompressVideo(@params[0], @params[1]);
            }
            catch (URISyntaxException e)
            {
                e.PrintStackTrace();
            }

            return result;
        }

        protected override void OnPostExecute(string result)
        {
            base.OnPostExecute(result);
            // The callback runs even when the result is null.
            callback(result);
        }
    }
}
