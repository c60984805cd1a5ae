/*
 * Moves chat attachments and practice files from a folder named after the package under the
 * external storage root into the app's external files directory, and rewrites the stored paths to
 * match. Repair runs on a background task: it counts the rows to visit, runs RepairChat and then
 * RepairPractice, and raises RepairFinished with true. If anything throws, it logs the error and
 * raises RepairFinished with false. Both events fire on that background thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.App;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using static BRIMEVEL.AndroidApp.Student.Database.Tbl_Chat;

namespace BRIMEVEL.AndroidApp.Student;

public class RepairForNewUpdate
{
    /// <summary>
    /// Reports a percentage from 0 to 100 after each row is visited.
    /// </summary>
    public event Action<int> ProgressChanged;
    public event Action<bool> RepairFinished;
    /// <summary>
    /// countAll is the total number of rows the two repair loops visit, and current counts the rows
    /// visited so far.
    /// </summary>
    int countAll;
    int current;

    public void Repair()
    {
        Task.Run(() =>
        {
            try
            {
                Thread.Sleep(950);
                using (var db = new DB())
                {
                    // The count covers every chat row plus the practice-file rows, which are
                    // exactly the rows the two loops iterate. This lets progress reach 100.
                    countAll += db.Table<Tbl_Chat>().Count();
                    countAll += db.Table<Tbl_Data>().Where(x => x.Category == Helpers.DB_Helper.DataCategories.PracticeFile).Count();
                }
                RepairChat();
                RepairPractice();

                this.RepairFinished?.Invoke(true);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                this.RepairFinished?.Invoke(false);
            }
        });
    }

    void RepairChat()
    {
        using (var db = new DB())
        {
            var _oldPath = new StringBuilder();
            _oldPath.Append(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath);
            _oldPath.Append("/");
            _oldPath.Append(Android.App.Application.Context.ApplicationContext.PackageName);
            _oldPath.Append("/chat");
            string oldPath = _oldPath.ToString();

            // For example, "<storage root>/<package>/chat/a.jpg" becomes "<external files
            // dir>/chat/a.jpg".
            string newPath = new StringBuilder(Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path) + "/chat";

            var list = db.Table<Tbl_Chat>().ToList();
            foreach (var item in list)
            {
                SetProgress();
                if (!string.IsNullOrEmpty(item.AttachedFile))
                {
                    // The replacement leaves the path unchanged for rows that are already migrated
                    // or stored elsewhere, so those rows are skipped and a rerun does not move
                    // them again.
                    var dbPath = item.AttachedFile.Replace(oldPath, newPath);
                    if (!dbPath.Equals(item.AttachedFile))
                    {
                        var folderName = Path.GetDirectoryName(dbPath);
                        FileManager.CreateDirectory(folderName);
                        // The stored path is rewritten even when the source file no longer exists.
                        // A file that does exist is moved by copying it and then deleting the
                        // original.
                        if (File.Exists(item.AttachedFile))
                        {
                            File.Copy(item.AttachedFile, dbPath);
                            File.Delete(item.AttachedFile);
                        }

                        item.AttachedFile = dbPath;
                        db.Update(item);
                    }
                }
            }
        }
    }

    void RepairPractice()
    {
        using (var db = new DB())
        {
            var _oldPath = new StringBuilder();
            _oldPath.Append(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath);
            _oldPath.Append("/");
            _oldPath.Append(Android.App.Application.Context.ApplicationContext.PackageName);
            _oldPath.Append("/");
            // This prefix ends at the package folder, so any practice file under it keeps its
            // relative subpath in the new directory.
            string oldPath = _oldPath.ToString();

            string newPath = new StringBuilder(Android.App.Application.Context.GetExternalFilesDir(string.Empty).Path).Append("/").ToString();

            foreach (var item in db.Table<Tbl_Data>().Where(x => x.Category == Helpers.DB_Helper.DataCategories.PracticeFile))
            {
                SetProgress();
                if (!string.IsNullOrEmpty(item.Value))
                {
                    var dbPath = item.Value.Replace(oldPath, newPath);
                    if (!dbPath.Equals(item.Value))
                    {
                        var folderName = Path.GetDirectoryName(dbPath);
                        FileManager.CreateDirectory(folderName);
                        if (File.Exists(item.Value))
                        {
                            File.Copy(item.Value, dbPath);
                            File.Delete(item.Value);
                        }

                        item.Value = dbPath;
                        db.Update(item);
                    }
                }
            }
        }
    }

    void SetProgress()
    {
        // The counter advances only while a handler is subscribed. Worked example: with countAll
        // 40 and current 10, the value sent is 25.
        if (this.ProgressChanged != null)
        {
            current++;
            this.ProgressChanged((int)((double)((double)current / (double)countAll) * 100));
        }
    }
}
