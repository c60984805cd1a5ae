using Android.Content;
using Android.Net;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// The file behind a picked Uri (FileManager.GetFilePathFromActivityResultForUpload).
    /// </summary>
    class ImageFilePath
    {
        /// <summary>
        /// A file Uri's own path, or the file a content provider names in its _data column; null
        /// when the provider names none.
        /// </summary>
        public static string getPath(Context context, Uri uri)
        {
            if (uri.Scheme == ContentResolver.SchemeFile)
                return uri.Path;

            if (uri.Scheme == ContentResolver.SchemeContent)
            {
                using (var cursor = context.ContentResolver.Query(uri, new[] { "_data" }, null, null, null))
                {
                    if (cursor != null && cursor.MoveToFirst())
                    {
                        int column = cursor.GetColumnIndex("_data");
                        if (column >= 0)
                            return cursor.GetString(column);
                    }
                }
            }
            return null;
        }
    }
}
