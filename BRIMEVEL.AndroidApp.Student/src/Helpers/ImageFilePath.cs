using Android.Content;
using Android.Provider;
using Uri = Android.Net.Uri;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// The file-system path behind a picked item's address: a file address's own path, or the
    /// data column a content address's provider gives; null when neither is there.
    /// </summary>
    public static class ImageFilePath
    {
        public static string getPath(Context context, Uri uri)
        {
            if (uri == null)
                return null;
            if ("file".Equals(uri.Scheme, System.StringComparison.OrdinalIgnoreCase))
                return uri.Path;
            if (!"content".Equals(uri.Scheme, System.StringComparison.OrdinalIgnoreCase))
                return null;

            using (var cursor = context.ContentResolver.Query(uri, new[] { MediaStore.MediaColumns.Data }, null, null, null))
            {
                if (cursor == null || !cursor.MoveToFirst())
                    return null;
                var index = cursor.GetColumnIndex(MediaStore.MediaColumns.Data);
                return index < 0 ? null : cursor.GetString(index);
            }
        }
    }
}
