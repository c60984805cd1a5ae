/*
 * Copies a local file, named beforehand through SetFilePath, into shared storage. Images, videos
 * and audio go to their MediaStore collections; anything else, or any file saved with the
 * Downloads type, goes to Downloads. SaveToGallery first computes a unique name in an app-specific
 * folder chosen by GetDirForGalley, then dispatches to one save method. The save methods insert a
 * display-name row into a MediaStore collection and write the bytes through its output stream,
 * except SaveDownload below API 29, which copies into the public Downloads folder directly.
 * SaveToGallery logs exceptions from the whole sequence.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Java.IO;
using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Stream = System.IO.Stream;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class GallerySaver
    {
        private Context _context;
        /// <summary>
        /// Must be set through SetFilePath before SaveToGallery; a null or empty value stops the
        /// save with a toast.
        /// </summary>
        private string _localFilePath;

        public GallerySaver(Context context)
        {
            _context = context;
        }

        public void SetFilePath(string localFilePath)
        {
            _localFilePath = localFilePath;
        }


        /// <summary>
        /// Downloads saves return right after SaveDownload, so they get no scan notification and no
        /// toast. Other file types saved as Gallery fall back to SaveDownload and do get both.
        /// </summary>
        public void SaveToGallery(FileManager.FileTypes fileType, SaveTypes saveType)
        {

            try
            {
                if (string.IsNullOrEmpty(_localFilePath))
                {
                    Utils.ToastShow(_context, Resource.String.Stargazer_operation_is_not_possible_Please_try_again_later, true);
                    return;
                }

                string filePath;
                // GetUniqueFileName also creates the target folder as a side effect.
                var uniqueFileName = GetUniqueFileName(fileType, saveType, out filePath);

                if (saveType == SaveTypes.Downloads)
                {
                    SaveDownload(uniqueFileName);
                    return;

                }

                if (fileType == FileManager.FileTypes.Image)
                {
                    SaveImage(uniqueFileName);
                }
                else if (fileType == FileManager.FileTypes.Video)
                {
                    SaveVideo(uniqueFileName);
                }
                else if (fileType == FileManager.FileTypes.Audio)
                {
                    SaveAudio(uniqueFileName);
                }
                else
                    SaveDownload(uniqueFileName);


                if (NotifySaveToGallery(filePath))
                    Utils.ToastShow(_context, Resource.String.saved_in_gallery, true);

            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
            }



        }



        /// <summary>
        /// Example: with _localFilePath ending in "a.png" and both "a.png" and "a(1).png" already
        /// in the folder, the loop tries "a(1).png", then "a(2).png", and returns "a(2).png" with
        /// filePath set to its full path. With no clash the original name and path come back
        /// unchanged. An empty folder string from GetDirForGalley makes Directory.CreateDirectory
        /// throw, and SaveToGallery logs that.
        /// </summary>
        string GetUniqueFileName(FileManager.FileTypes fileType, SaveTypes saveType, out string filePath)
        {
            var movieDir = GetDirForGalley(fileType, saveType);

            if (!Directory.Exists(movieDir))
            {
                Directory.CreateDirectory(movieDir);
            }

            var filePath2 = movieDir + "/" + System.IO.Path.GetFileName(_localFilePath);
            filePath = filePath2;
            var uniqueFileName = System.IO.Path.GetFileName(filePath2);
            int count = 0;
            while (System.IO.File.Exists(filePath))
            {
                count++;
                uniqueFileName = System.IO.Path.GetFileNameWithoutExtension(filePath2) + "(" + count + ")" + System.IO.Path.GetExtension(filePath2);
                filePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath2) ?? "", uniqueFileName);
            }


            return uniqueFileName;
        }

        /// <summary>
        /// On API 29 and later the file is streamed into the MediaStore Downloads collection under
        /// fileName, with no MIME type set. Below 29 the opened input stream is closed and the file
        /// is copied with System.IO instead.
        /// </summary>
        private void SaveDownload(string fileName)
        {

            var bytes = new FileInputStream(new File(_localFilePath));


            Android.Net.Uri collection;
            // The MediaStore Downloads collection only exists from API 29, so older versions take
            // the direct copy.
            if ((int)Build.VERSION.SdkInt >= 29)
                collection = MediaStore.Downloads.GetContentUri(MediaStore.VolumeExternalPrimary);
            else
            {
                bytes.Close();
#pragma warning disable CS0618 // Type or member is obsolete
                var downloadsDir = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).AbsolutePath;
#pragma warning restore CS0618 // Type or member is obsolete
                Directory.CreateDirectory(downloadsDir);
                // Like the MediaStore on newer versions, a taken name gets "(n)" instead of failing.
                var target = System.IO.Path.Combine(downloadsDir, fileName);
                for (int n = 1; System.IO.File.Exists(target); n++)
                    target = System.IO.Path.Combine(downloadsDir, System.IO.Path.GetFileNameWithoutExtension(fileName) + "(" + n + ")" + System.IO.Path.GetExtension(fileName));
                System.IO.File.Copy(_localFilePath, target);
                return;
            }


            var newFile = new ContentValues();
            // The Audio DisplayName constant names the same display-name column that every
            // MediaStore collection uses, so it works for a Downloads row.
            newFile.Put(MediaStore.Audio.Media.InterfaceConsts.DisplayName, fileName);

            // Insert creates the entry first; the bytes are written afterwards through the Uri it
            // returns.
            var destFile = _context.ContentResolver.Insert(collection, newFile);

            using (Stream stream = _context.ContentResolver.OpenOutputStream(destFile))
            {
                byte[] buffer = new byte[1024];
                int bytesRead;

                while ((bytesRead = bytes.Read(buffer)) > 0)
                {
                    stream.Write(buffer, 0, bytesRead);
                }
                bytes.Close();
                stream.Close();
            }

        }

        /// <summary>
        /// Same insert-then-stream steps as the Downloads path, but into the audio collection with
        /// a wildcard audio MIME type. Before API 29 it still inserts, into ExternalContentUri.
        /// </summary>
        private void SaveAudio(string fileName)
        {

            var bytes = new FileInputStream(new File(_localFilePath));
            Android.Net.Uri collection;
            if ((int)Build.VERSION.SdkInt >= 29)
                collection = MediaStore.Audio.Media.GetContentUri(MediaStore.VolumeExternalPrimary);
            else
                collection = MediaStore.Audio.Media.ExternalContentUri;


            var newFile = new ContentValues();
            newFile.Put(MediaStore.Audio.Media.InterfaceConsts.DisplayName, fileName);
            newFile.Put(MediaStore.Audio.Media.InterfaceConsts.MimeType, "audio/*");


            var destFile = _context.ContentResolver.Insert(collection, newFile);

            using (Stream stream = _context.ContentResolver.OpenOutputStream(destFile))
            {
                byte[] buffer = new byte[1024];
                int bytesRead;

                while ((bytesRead = bytes.Read(buffer)) > 0)
                {
                    stream.Write(buffer, 0, bytesRead);
                }
                bytes.Close();
                stream.Close();
            }

        }

        /// <summary>
        /// Same steps as SaveAudio, into the video collection with a wildcard video MIME type.
        /// </summary>
        private void SaveVideo(string fileName)
        {

            var bytes = new FileInputStream(new File(_localFilePath));

            Android.Net.Uri collection;
            if ((int)Build.VERSION.SdkInt >= 29)
                collection = MediaStore.Video.Media.GetContentUri(MediaStore.VolumeExternalPrimary);
            else
                collection = MediaStore.Video.Media.ExternalContentUri;


            var newFile = new ContentValues();
            newFile.Put(MediaStore.Video.Media.InterfaceConsts.DisplayName, fileName);
            newFile.Put(MediaStore.Video.Media.InterfaceConsts.MimeType, "video/*");


            var destFile = _context.ContentResolver.Insert(collection, newFile);

            using (Stream stream = _context.ContentResolver.OpenOutputStream(destFile))
            {
                byte[] buffer = new byte[1024];
                int bytesRead;

                while ((bytesRead = bytes.Read(buffer)) > 0)
                {
                    stream.Write(buffer, 0, bytesRead);
                }
                bytes.Close();
                stream.Close();
            }

        }

        /// <summary>
        /// The image is decoded and re-encoded as JPEG at quality 100, so the stored bytes are JPEG
        /// whatever the source format, while the display name keeps the source's extension. If the
        /// file can't be decoded, DecodeFile returns null and Compress throws, which SaveToGallery
        /// logs.
        /// </summary>
        private void SaveImage(string fileName)
        {

            Android.Net.Uri collection;
            if ((int)Build.VERSION.SdkInt >= 29)
                collection = MediaStore.Images.Media.GetContentUri(MediaStore.VolumeExternalPrimary);
            else
                collection = MediaStore.Images.Media.ExternalContentUri;


            var newFile = new ContentValues();
            newFile.Put(MediaStore.Images.Media.InterfaceConsts.DisplayName, fileName);
            newFile.Put(MediaStore.Images.Media.InterfaceConsts.MimeType, "image/*");

            var destFile = _context.ContentResolver.Insert(collection, newFile);

            using (Stream stream = _context.ContentResolver.OpenOutputStream(destFile))
            {
                var bitmap = BitmapFactory.DecodeFile(_localFilePath);
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
            }

        }

        /// <summary>
        /// Returns "&lt;app external files&gt;/&lt;standard folder for the type&gt;/BRIMEVEL". A
        /// SaveTypes value that is neither Gallery nor Downloads gives an empty string with no
        /// suffix.
        /// </summary>
        string GetDirForGalley(FileManager.FileTypes fileType, SaveTypes saveType)
        {
            string fullDir = "";
            if (saveType == SaveTypes.Gallery)
            {
                if (fileType == FileManager.FileTypes.Image)
                {
                    fullDir = Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryPictures).ToString();
                }
                else if (fileType == FileManager.FileTypes.Video)
                {
                    fullDir = Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryMovies).ToString();
                }
                else if (fileType == FileManager.FileTypes.Audio)
                {
                    fullDir = Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryAudiobooks).ToString();
                }
                else
                {
                    fullDir = Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments).ToString();
                }
            }
            else if (saveType == SaveTypes.Downloads)
            {
                fullDir = Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDownloads).ToString();
            }

            if (!string.IsNullOrEmpty(fullDir))
                fullDir += "/BRIMEVEL";

            return fullDir;
        }

        /// <summary>
        /// Asks the media scanner about path twice, once through MediaScannerConnection.ScanFile
        /// and once through an ActionMediaScannerScanFile broadcast with a file Uri. It returns
        /// true if either call completes without throwing.
        /// </summary>
        private bool NotifySaveToGallery(String path)
        {
            bool success;

            File file = new File(path);
            try
            {
#pragma warning disable CS0618 // Type or member is obsolete
                MediaScannerConnection.ScanFile(_context, new[] { file.AbsolutePath }, null, null);
#pragma warning restore CS0618 // Type or member is obsolete
                success = true;
            }
            catch (Exception ex) { success = false; }


            try
            {
                Android.Net.Uri contentUri = Android.Net.Uri.FromFile(file);
                Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                mediaScanIntent.SetData(contentUri);
                _context.SendBroadcast(mediaScanIntent);
                success = true;

            }
            catch (Exception ex) { }



            return success;
        }
    }

}
