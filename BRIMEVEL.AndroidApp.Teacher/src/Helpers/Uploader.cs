/*
 * Works with an FTP server through FtpWebRequest to list a directory, create directories and make
 * sure a slash-separated path exists, and reads a file's size from an HTTP HEAD response.
 * DirectoryOK walks the path one segment at a time. It calls GetDirectoryList on each parent and
 * CreateDirectory for any segment missing from that parent's listing. Each call opens its own
 * request with the credentials it is given, and no state is kept between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    internal class Uploader
    {
        /// <summary>
        /// Returns the entry names from an FTP name listing of Path, or null if anything throws. An
        /// empty listing gives one empty string, because splitting "" yields [""].
        /// </summary>
        public string[] GetDirectoryList(string ftpServerIP, string ftpUserID, string ftpPassword, string Path)
        {
            try
            {

                var directories = new StringBuilder();
                if (!ftpServerIP.StartsWith("ftp://")) { ftpServerIP = "ftp://" + ftpServerIP; }
                var request = (FtpWebRequest)WebRequest.Create(new Uri(ftpServerIP + "/" + Path));
                request.UseBinary = true;
                request.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                request.Method = WebRequestMethods.Ftp.ListDirectory;

                var response = request.GetResponse();
                var reader = new StreamReader(response.GetResponseStream());

                var line = reader.ReadLine();
                while (line != null)
                {
                    directories.Append(line);
                    directories.Append('\n');
                    line = reader.ReadLine();
                }

                // Drops the '\n' appended after the last line, so "a\nb\n" becomes "a\nb" and
                // splits into ["a","b"] with no trailing empty entry.
                if (directories.Length > 0)
                {
                    directories.Remove(directories.ToString().LastIndexOf('\n'), 1);
                }

                reader.Close();
                response.Close();

                return directories.ToString().Split('\n');
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, "");
                return null;
            }

        }

        /// <summary>
        /// Makes sure each segment of Path exists, creating missing ones parent first. Traced for
        /// "a/b": the root listing lacks "a", so "a" is created; "a/" is then listed, and because
        /// it lacks "b", "a/b" is created. Empty segments from leading, trailing or doubled slashes
        /// are skipped. The method returns false only when an exception reaches its catch, such as
        /// a failed create. A null listing only skips creation.
        /// </summary>
        public bool DirectoryOK(string ftpServerIP, string ftpUserID, string ftpPassword, string Path)
        {
            try
            {
                if (Path.Contains("/") == true) // directory/directory ...
                {
                    string[] dirs = Path.Split('/');
                    string[] Directories = GetDirectoryList(ftpServerIP, ftpUserID, ftpPassword, "");
                    string p = "";
                    if (Directories != null)
                    {
                        for (int i = 0; i < dirs.Length; i++)
                        {
                            if (dirs[i].Length > 0)
                            {
                                if (p.Length > 0) { p += "/"; }
                                p += dirs[i];

                                // The segment is checked against the listing by exact,
                                // case-sensitive string equality.
                                if (dirs[i].Length > 0 && !Directories.Contains(dirs[i])) // Directory does not exist, making directory ...
                                {
                                    CreateDirectory(ftpServerIP, ftpUserID, ftpPassword, p);
                                }

                                // Relists under the prefix just built, so the next segment is
                                // checked against its own parent rather than against the root.
                                if (i < dirs.Length) { Directories = GetDirectoryList(ftpServerIP, ftpUserID, ftpPassword, p + "/"); }
                            }
                        }
                    }
                }
                else
                {
                    string[] Directories = GetDirectoryList(ftpServerIP, ftpUserID, ftpPassword, "");
                    if (Directories != null && !Directories.Contains(Path)) // Directory does not exist, making directory ...
                    {
                        CreateDirectory(ftpServerIP, ftpUserID, ftpPassword, Path);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, "");
                return false;
            }
        }

        /// <summary>
        /// Lets a failure throw instead of logging it. DirectoryOK relies on its own catch to turn
        /// that failure into false.
        /// </summary>
        public void CreateDirectory(string ftpServerIP, string ftpUserID, string ftpPassword, string Path)
        {
            if (!ftpServerIP.StartsWith("ftp://")) { ftpServerIP = "ftp://" + ftpServerIP; }
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpServerIP + "/" + Path);
            request.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
            request.UseBinary = true;
            request.UsePassive = true;
            request.KeepAlive = true;
            request.Method = WebRequestMethods.Ftp.MakeDirectory;
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
            request = null;
        }

        /// <summary>
        /// Reads the Content-Length of url from a HEAD request, so no body is downloaded. A result
        /// of 0 means the header was missing or unparsable or the request failed, and these cases
        /// cannot be told apart from an empty file.
        /// </summary>
        public static long GetFileSize(string url)
        {
            long fileSize = 0;

            try
            {
                var webRequest = WebRequest.Create(url);
                webRequest.Method = "HEAD";
                using (var response = webRequest.GetResponse())
                {

                    if (long.TryParse(response.Headers.Get("Content-Length"), out long contentLength))
                    {
                        fileSize = contentLength;
                    }
                }
            }
            catch
            {
                //ignored
            }

            return fileSize;
        }
    }
}
