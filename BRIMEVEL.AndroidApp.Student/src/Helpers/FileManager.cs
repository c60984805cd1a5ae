/*
 * Turns a picked content uri into a readable local path, names a file's kind from its extension,
 * and maps kinds to MIME types and chat types. Upload paths go through
 * GetFilePathFromActivityResultForUpload, which may fall back on CreateDirectory and
 * CopyFileStream to place a copy in the app's external files folder. Dic_File_Format feeds
 * GetFileTypeByName, which in turn feeds GetMimeType(Context, Uri) and GetChatType.
 * GetMimeType(byte) takes a FileTypes value cast to byte. DeleteFile retries and blocks the
 * calling thread, and Exists deletes zero-length files as it checks.
 */
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Provider;
using AndroidX.Core.Content;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using Uri = Android.Net.Uri;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class FileManager
    {
        /// <summary>
        /// Returns a local path for a picked uri by trying three routes in turn: the uri's text as
        /// a path, then the path from ImageFilePath.getPath, and finally a copy into the app's
        /// files. A failed route is logged and the next one is tried; an exception outside these
        /// routes gives null.
        /// </summary>
        public static string GetFilePathFromActivityResultForUpload(Context context, Uri uri)
        {
            try
            {
                string FilePath = string.Empty;

                try
                {
                    // Opening and closing at once only tests that the uri's text names a file this
                    // process can open; if it throws, the next route runs.
                    File.Open(uri.ToString(), FileMode.Open).Close();

                    return uri.ToString();
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }


                bool fileOpened = false;
                try
                {
                    FilePath = ImageFilePath.getPath(context, uri);
                    if (!string.IsNullOrEmpty(FilePath))
                    {
                        // The resolved path is used only if it actually opens; an empty path skips
                        // the test and leaves fileOpened false.
                        File.Open(FilePath, FileMode.Open).Close();
                        fileOpened = true;
                    }
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                    fileOpened = false;
                }

                if (fileOpened && !string.IsNullOrEmpty(FilePath))
                {
                    return FilePath;
                }



                var contentResolver = context.ContentResolver;

                // With no MIME type from the resolver, the name comes from a resolved path or,
                // failing that, the uri text's last segment; otherwise it is the provider's
                // display name.
                var displayNameType = contentResolver.GetType(uri);
                string name;
                if (displayNameType == null)
                {
                    string resolvedPath = ImageFilePath.getPath(context, uri);
                    if (resolvedPath == null)
                    {
                        name = Path.GetFileName(uri.ToString());
                    }
                    else
                    {
                        Java.IO.File file = new Java.IO.File(resolvedPath);
                        name = file.Name;
                    }

                }
                else
                {
                    var returnCursor = contentResolver.Query(uri, null, null, null, null);
                    var nameIndex = returnCursor.GetColumnIndex(MediaStore.MediaColumns.DisplayName);
                    var sizeIndex = returnCursor.GetColumnIndex(IOpenableColumns.Size);
                    // The first row of the query holds the picked item, and Path.GetFileName drops
                    // any folder part a provider puts in its display name.
                    returnCursor.MoveToFirst();
                    name = Path.GetFileName(returnCursor.GetString(nameIndex));


                }

                // The copy lands at "<external files>/AppTempUploadBRIMEVEL/<name>". A later pick with
                // the same display name overwrites the earlier copy.
                string FPath = context.GetExternalFilesDir(null) + "/AppTempUploadBRIMEVEL/" + name;
                // The folder may not exist on first use; CreateDirectory makes it and only logs a
                // failure.
                CreateDirectory(Path.GetDirectoryName(FPath));

                try
                {
                    CopyFileStream(new Java.IO.File(FPath), uri, context);
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }

                return FPath;
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            return null;

        }

        /// <summary>
        /// Returns the resolver's type when it has one; otherwise it guesses a type from the uri
        /// text's extension, for images, videos and PDFs only. Other kinds, audio among them,
        /// return what the resolver gave, null or empty.
        /// </summary>
        internal static string GetMimeType(Context context, Uri uri)
        {
            if (uri == null)
            {
                return null;
            }


            var mimeType = context.ContentResolver.GetType(uri);

            if (string.IsNullOrEmpty(mimeType))
            {
                var type = GetFileTypeByName(uri.ToString());
                if (type == FileTypes.Image)
                {
                    mimeType = "image/*";
                }
                else if (type == FileTypes.Video)
                {
                    mimeType = "video/*";
                }
                else if (type == FileTypes.Pdf)
                {
                    mimeType = "application/pdf";
                }
            }
            return mimeType;
        }

        /// <summary>
        /// Streams the uri's content into dest in pieces of up to 1024 bytes until Read returns 0.
        /// The output stream is closed in finally whether or not the loop finished.
        /// </summary>
        public static void CopyFileStream(Java.IO.File dest, Uri uri, Context context)
        {
            Java.IO.OutputStream outStreams = null;
            try
            {
                Stream inputStream = context.ContentResolver.OpenInputStream(uri);
                outStreams = new Java.IO.FileOutputStream(dest);
                byte[] buffer = new byte[1024];
                int bytesRead;

                while ((bytesRead = inputStream.Read(buffer)) > 0)
                {
                    outStreams.Write(buffer, 0, bytesRead);
                }


            }
            catch (Exception e)
            {
            }
            finally
            {
                outStreams?.Close();
            }
        }


        /// <summary>
        /// Returns true when the file is gone, whether it was deleted or never existed. A failed
        /// delete is retried up to 5 times with a 512 ms pause after each failure. Five failures
        /// therefore block the calling thread about 2.5 s (5 × 512 = 2560 ms) before it returns
        /// false.
        /// </summary>
        public static bool DeleteFile(string src)
        {
            var b = false;
            try
            {
                int retry = 0;
                while (retry < 5)
                {
                    try
                    {
                        if (File.Exists(src))
                        {
                            File.Delete(src);
                        }

                        b = true;
                        break;
                    }
                    catch
                    {
                        Thread.Sleep(512);
                        retry++;
                    }
                }

            }
            catch
            {
                b = false;
            }
            return b;
        }

        /// <summary>
        /// Without recursice, a folder that still holds entries cannot be deleted; the error is
        /// logged and false returned.
        /// </summary>
        public static bool DeleteDirectory(string dir, bool recursice = false)
        {
            try
            {
                Directory.Delete(dir, recursice);
                return true;
            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
                return false;
            }

        }

        /// <summary>
        /// A zero-length file counts as missing and is deleted during the check, so the next call
        /// finds no file at all.
        /// </summary>
        public static bool Exists(string file)
        {
            if (File.Exists(file))
            {
                var finfo = new FileInfo(file);
                if (finfo.Length == 0)
                {
                    DeleteFile(file);
                    return false;
                }

                return true;
            }

            return false;
        }

        internal static void CreateDirectory(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e);
            }

        }

        /// <summary>
        /// Takes a FileTypes value cast to byte, as OpenFile passes it. Only image, video, audio
        /// and PDF have types; any other value, such as Word (8), gives an empty string.
        /// </summary>
        internal static string GetMimeType(byte fileType)
        {
            string mime = "";
            if (fileType == (byte)FileTypes.Image)
            {
                mime = "image/*";
            }
            else if (fileType == (byte)FileTypes.Video)
            {
                mime = "video/*";
            }
            else if (fileType == (byte)FileTypes.Audio)
            {
                mime = "audio/*";
            }
            else if (fileType == (byte)FileTypes.Pdf)
            {
                mime = "application/pdf";
            }

            return mime;
        }

        /// <summary>
        /// These numbers are cast to byte for GetMimeType and returned as ints by GetChatType, so
        /// changing one changes what those callers receive.
        /// </summary>
        public enum FileTypes
        {
            Image = 1,
            Video = 2,
            Pdf = 3,
            PowerPoint = 4,
            File = 5,
            Audio = 6,
            Folder = 7,
            Word = 8
        }

        /// <summary>
        /// Keys are lower-case extensions with the leading dot, the form GetFileTypeByName produces
        /// with Path.GetExtension and ToLower. An extension missing here counts as FileTypes.File.
        /// </summary>
        public static Dictionary<string, FileTypes> Dic_File_Format = new Dictionary<string, FileTypes>()
        {
            { ".art", FileTypes.Image },{ ".rf", FileTypes.Image },{ ".ras", FileTypes.Image },{ ".qtif", FileTypes.Image },{ ".qti", FileTypes.Image },{ ".ppm", FileTypes.Image },{ ".pnz", FileTypes.Image },{ ".pntg", FileTypes.Image },
            { ".pnt", FileTypes.Image },{ ".pnm", FileTypes.Image },{ ".png", FileTypes.Image },{ ".pict", FileTypes.Image },{ ".pic", FileTypes.Image },{ ".pgm", FileTypes.Image },{ ".pct", FileTypes.Image },{ ".pbm", FileTypes.Image },
            { ".mac", FileTypes.Image},{ ".jpg", FileTypes.Image },{ ".jpeg", FileTypes.Image },{ ".jpe", FileTypes.Image },{ ".jfif", FileTypes.Image },{ ".ief", FileTypes.Image },{ ".ico", FileTypes.Image },{ ".gif", FileTypes.Image },
            { ".dib", FileTypes.Image },{ ".cod", FileTypes.Image },{ ".cmx", FileTypes.Image },{ ".bmp", FileTypes.Image },{ ".xbm", FileTypes.Image },{ ".wdp", FileTypes.Image },{ ".wbmp", FileTypes.Image },{ ".tiff", FileTypes.Image },
            { ".tif", FileTypes.Image },{ ".rgb", FileTypes.Image },{ ".xwd", FileTypes.Image },{ ".xpm", FileTypes.Image },{ ".3g2", FileTypes.Video },{ ".3gp", FileTypes.Video },{ ".3gp2", FileTypes.Video },
            { ".3gpp", FileTypes.Video },{ ".asf", FileTypes.Video },{ ".asr", FileTypes.Video },{ ".asx", FileTypes.Video },{ ".avi", FileTypes.Video },{ ".dif", FileTypes.Video },{ ".dv", FileTypes.Video },
            { ".flv", FileTypes.Video },{ ".ivf", FileTypes.Video },{ ".lsf", FileTypes.Video },{ ".lsx", FileTypes.Video },{ ".m1v", FileTypes.Video },{ ".m2t", FileTypes.Video },{ ".m2ts", FileTypes.Video },
            { ".m2v", FileTypes.Video },{ ".m4v", FileTypes.Video },{ ".mod", FileTypes.Video },{ ".mov", FileTypes.Video },{ ".movie", FileTypes.Video },{ ".mp2", FileTypes.Video },{ ".mp2v", FileTypes.Video },
            { ".mp4", FileTypes.Video },{ ".mp4v", FileTypes.Video },{ ".mpa", FileTypes.Video },{ ".mpe", FileTypes.Video },{ ".mpeg", FileTypes.Video },{ ".mpg", FileTypes.Video },{ ".mpv2", FileTypes.Video },
            { ".mqv", FileTypes.Video },{ ".mts", FileTypes.Video },{ ".nsc", FileTypes.Video },{ ".qt", FileTypes.Video },{ ".ts", FileTypes.Video },{ ".tts", FileTypes.Video },{ ".vbk", FileTypes.Video },
            { ".wm", FileTypes.Video },{ ".wmp", FileTypes.Video },{ ".wmv", FileTypes.Video },{ ".wmx", FileTypes.Video },{ ".wvx", FileTypes.Video },{ ".mkv", FileTypes.Video },
            { ".aa", FileTypes.Audio },
            { ".aac", FileTypes.Audio },
            { ".aax", FileTypes.Audio },
            { ".ac3", FileTypes.Audio },
            { ".adt", FileTypes.Audio },
            { ".adts", FileTypes.Audio },
            { ".aif", FileTypes.Audio },
            { ".aifc", FileTypes.Audio },
            { ".aiff", FileTypes.Audio },
            { ".au", FileTypes.Audio },
            { ".caf", FileTypes.Audio },
            { ".cdda", FileTypes.Audio },
            { ".gsm", FileTypes.Audio },
            { ".m3u", FileTypes.Audio },
            { ".m3u8", FileTypes.Audio },
            { ".m4a", FileTypes.Audio },
            { ".m4b", FileTypes.Audio },
            { ".m4p", FileTypes.Audio },
            { ".m4r", FileTypes.Audio },
            { ".mid", FileTypes.Audio },
            { ".midi", FileTypes.Audio },
            { ".pls", FileTypes.Audio },
            { ".rmi", FileTypes.Audio },
            { ".rpm", FileTypes.Audio },
            { ".sd2", FileTypes.Audio },
            { ".smd", FileTypes.Audio },
            { ".smx", FileTypes.Audio },
            { ".smz", FileTypes.Audio },
            { ".snd", FileTypes.Audio },
            { ".mp3", FileTypes.Audio },
            { ".ra", FileTypes.Audio },
            { ".ram", FileTypes.Audio },
            { ".wav", FileTypes.Audio },
            { ".wave", FileTypes.Audio },
            { ".wax", FileTypes.Audio },
            { ".wma", FileTypes.Audio },
            { ".ogg", FileTypes.Audio },
            { ".ppt", FileTypes.PowerPoint },
            { ".pptx", FileTypes.PowerPoint },
            { ".ppsx", FileTypes.PowerPoint },
            { ".pdf", FileTypes.Pdf },
            { ".doc", FileTypes.Word},
            { ".docx", FileTypes.Word}
        };

        /// <summary>
        /// For example, "Report.PDF" gives ".pdf" and so Pdf, while a name with no extension, an
        /// unknown extension or any exception gives File.
        /// </summary>
        public static FileTypes GetFileTypeByName(string fileName)
        {
            try
            {
                string EXT = null;
                if (Path.HasExtension(fileName))
                    EXT = Path.GetExtension(fileName);
                else
                    return FileTypes.File;

                EXT = EXT.ToLower();


                if (Dic_File_Format.ContainsKey(EXT))
                {
                    return Dic_File_Format[EXT];
                }
                else
                    return FileTypes.File;
            }
            catch
            {
                return FileTypes.File;
            }

        }

        /// <summary>
        /// Maps a file name to Image, Video, Audio, Pdf or File as an int, or to 0 for a null or
        /// empty name. Each known kind is first turned into a fixed extension that the switch then
        /// matches. For example, "clip.MKV" is Video, becomes ".mp4" and returns 2, while
        /// "deck.pptx" is PowerPoint, keeps ".pptx" and falls to the default, 5.
        /// </summary>
        public static int GetChatType(string file)
        {
            if (string.IsNullOrEmpty(file))
                return 0;

            // A name with no extension gives an empty string here, which also ends in the default
            // case, File (5).
            string extension = Path.GetExtension(file).ToLower();
            if (FileManager.GetFileTypeByName(file) == FileTypes.Image) // عکس
            {
                extension = ".jpg";
            }
            else if (FileManager.GetFileTypeByName(file) == FileTypes.Video) // ویدئو
            {
                extension = ".mp4";
            }
            else if (FileManager.GetFileTypeByName(file) == FileTypes.Audio) // صدا
            {
                extension = ".mp3";
            }
            else if (FileManager.GetFileTypeByName(file) == FileTypes.Pdf) // PDF
            {
                extension = ".pdf";
            }

            switch (extension)
            {
                case ".jpg":
                    return (int)FileManager.FileTypes.Image;
                case ".mp4":
                    return (int)FileManager.FileTypes.Video;
                case ".mp3":
                    return (int)FileManager.FileTypes.Audio;
                case ".pdf":
                    return (int)FileManager.FileTypes.Pdf;
                default:
                    return (int)FileManager.FileTypes.File;
            }
        }


    }
}
