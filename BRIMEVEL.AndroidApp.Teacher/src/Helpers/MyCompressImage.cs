/*
 * Runs SiliCompressor image compression on the AsyncTask background thread. It passes the
 * resulting string to the callback on the UI thread, or null when a URISyntaxException occurred.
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
    class MyCompressImage : AsyncTask<string, string, string>{

        Context context;
        Action<string> callback;
        public MyCompressImage(Context context, Action<string> callback)
        {
            this.context = context;
            this.callback = callback;
        }
        protected override string RunInBackground(string[] @params)
        {
            string result = null;

            try
            {
                // The second argument is wrapped as a Java File, and the third is true only for
                // the exact, case-sensitive string "true".
                result = SiliCompressor.With(context)
                                       .Compress(@params[0], new File(@params[1]), @params[2] == "true");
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
            callback(result);
        }
    }
}
