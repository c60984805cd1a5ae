/*
 * Runs SiliCompressor image compression on an AsyncTask background thread and passes the resulting
 * path to a callback on the UI thread.
 */
using System;
using Java.Net;
using static Android.OS.AsyncTask;
using Android.Content;
using Iceteck.SiliCompressorrLib;
using Java.IO;
using Android.Media;
using Android.Provider;
using Android.Net;
using Android.OS;
using Android.Database;
using Android.Graphics;

namespace BRIMEVEL.AndroidApp.Student
{
    class MyCompressImage : AsyncTask<string, string, string>
    {
        Context context;
        Action<string> callback;

        public MyCompressImage(Context context, Action<string> callback)
        {
            this.context = context;
            this.callback = callback;
        }
        /// <summary>
        /// Expects three parameters: the source, a path wrapped as a File, and a flag that is true
        /// only for the exact string "true". A URISyntaxException is printed and gives a null
        /// result.
        /// </summary>
        protected override string RunInBackground(params string[] @params)
        {
            string filePath = null;
            try
            {
                filePath = SiliCompressor.With(context).Compress(@params[0], new File(@params[1]), @params[2] == "true");
            }
            catch (URISyntaxException e)
            {
                e.PrintStackTrace();
            }
            return filePath;
        }

        protected override void OnPostExecute(string result)
        {
            base.OnPostExecute(result);
            callback.Invoke(result);
        }
    }
}
