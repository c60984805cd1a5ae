/*
 * Shows a session's files as square tiles in a RecyclerView and lets the user download, cancel and
 * open each one. A tile's holder reads its item through the position that OnBindViewHolder writes
 * into ItemView.Tag. Teacher files without a URL arrive as one base64 web API response; other
 * files are fetched by a WebClient that is tracked in Downloads until it completes. A successful
 * download is recorded as a Tbl_File row, and binding uses those rows to restore the downloaded
 * state. The failedDownloads set and the autoDownload flag decide whether binding an idle tile
 * starts its download on its own.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using BRIMEVEL.AndroidApp.Student.Screens.ManageFiles;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Application = Android.App.Application;
using Environment = System.Environment;
using Uri = Android.Net.Uri;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    public class FilesAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Holds one tile's views and handles its clicks; the handlers find their item again on
        /// every click from the tag set during binding, because the holder is reused for other
        /// positions.
        /// </summary>
        public class FilesViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal ImageView ivDownload;
            internal ImageView ivFile;
            internal ProgressBar progress;
            internal ProgressBar valueProgress;

            /// <summary>
            /// Back-reference used to reach the shared files list, the flags, Downloads and
            /// failedDownloads.
            /// </summary>
            private FilesAdapter Adapter;
            public FilesViewHolder(FilesAdapter adapter, View itemView) : base(itemView)
            {
                Adapter = adapter;
                // The size is applied through Post so it runs on the UI thread after the view has
                // been handed to the RecyclerView; each tile becomes width by width, so a width of
                // 300 gives a 300 by 300 tile.
                itemView.Post(() =>
                {
                    var lp = itemView.LayoutParameters;
                    lp.Width = adapter.width;
                    lp.Height = adapter.width;
                    itemView.LayoutParameters = lp;
                });

                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                ivDownload = itemView.FindViewById<ImageView>(Resource.Id.ivDownload);
                ivFile = itemView.FindViewById<ImageView>(Resource.Id.ivFile);
                progress = itemView.FindViewById<ProgressBar>(Resource.Id.progress);
                valueProgress = itemView.FindViewById<ProgressBar>(Resource.Id.valueProgress);

                // Subscribed once per holder rather than once per bind, so a recycled holder never
                // stacks duplicate handlers.
                ivDownload.Click += IvDownload_Click;
                itemView.Click += ItemView_Click;
            }



            /// <summary>
            /// Toggles the tile: while the item is downloading the button cancels; otherwise it
            /// downloads, or offers a choice between downloading and opening the remote URL
            /// directly.
            /// </summary>
            private void IvDownload_Click(object sender, EventArgs e)
            {

                // The tag holds the adapter position that OnBindViewHolder last wrote, so the
                // lookup follows recycling.
                var position = (int)ItemView.Tag;
                var model = Adapter.files[position];

                if (model.Downloading)
                {

                   CancelDownload(model);
                }
                else
                {
                    // Starts StartDownload without waiting for it; the tile's progress and icon
                    // updates happen inside that method and its callbacks.
                    Action doDownload = () =>
                    {
                        StartDownload(model).GetAwaiter();
                    };

                    // Opens the remote URL in another app without downloading, with the MIME type
                    // derived from the item's FileType.
                    Action doOpen = () =>
                    {
                        try
                        {
                            var mimeType = FileManager.GetMimeType((byte)model.FileType);

                            var intent = new Intent(Intent.ActionView);
                            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                            intent.SetDataAndType(Uri.Parse(model.Url), mimeType);
                            ItemView.Context.StartActivity(intent);

                        }
                        catch (ActivityNotFoundException)
                        {
                            Utils.ShowAlert(ItemView.Context, ItemView.Context.GetString(Resource.String.no_app_found_for_this_url), InteractiveAlertStyle.Error);
                        }
                        catch (Java.Lang.Exception exp)
                        {
                            Utils.ToastShow(ItemView.Context, exp.Message, true);
                        }
                        catch (Exception exp)
                        {
                            Utils.ToastShow(ItemView.Context, exp.Message, true);
                        }
                    };

                    // The choice sheet appears only when opening on the device is allowed and
                    // auto-download is off. For example, with allowOpenInDevice true and
                    // autoDownload true, the tap downloads straight away.
                    if (Adapter.allowOpenInDevice && !Adapter.autoDownload)
                        ShowModalDownloadType(doDownload, doOpen);
                    else
                        doDownload();
                }
            }

            /// <summary>
            /// Opens a downloaded item. act handles it by kind (browser link, media, folder, PDF,
            /// anything else), while actInternal hands the stored file to another app; folders skip
            /// both and go to the folder screen.
            /// </summary>
            private void ItemView_Click(object sender, EventArgs e)
            {
                // sender is the tile's root view, because this handler is attached to itemView.
                var itemView = sender as View;

                var position = (int)ItemView.Tag;
                var model = Adapter.files[position];

                // Items not marked downloaded ignore the tap, and this also applies to folders,
                // because the folder check comes later.
                if (!model.Downloaded)
                    return;

                Action act = () =>
                {
                    if (model.IsBigBlueButtonUrl)
                    {
                        var intent = new Intent(Intent.ActionView, Uri.Parse(model.Url));

                        // Check which browser is the default one.
                        ResolveInfo info = itemView.Context.PackageManager.ResolveActivity(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly); // resolveInfo is Nullable
                        // ResolveActivity can return null when there is no default handler;
                        // packageName then stays null and the else branch is taken.
                        var packageName = info?.ActivityInfo?.PackageName;

                        var id1 = "com.android.chrome";
                        var id2 = "org.mozilla.firefox";

                        if (!string.IsNullOrEmpty(packageName) && (packageName == id1 || packageName == id2))
                        {
                            // Default browser is Chrome or Firefox.
                            intent.AddFlags(ActivityFlags.NewTask);
                            itemView.Context.StartActivity(intent);
                        }
                        else
                        {
                            // Another default browser: try Firefox, then Chrome, then any app.

                            bool FlagId3Fail = false, FlagId4Fail = false;

                            // The fallback tries the second listed package, then the first, then
                            // any app. For example, when neither is installed both flags end up
                            // true, and SetPackage(null) lets the system pick from every matching
                            // app.
                            intent.SetPackage(id2);

                            try
                            {
                                itemView.Context.StartActivity(intent);
                            }
                            catch (ActivityNotFoundException)
                            {
                                // Firefox is not installed.
                                FlagId3Fail = true;
                            }

                            if (FlagId3Fail)
                            {
                                try
                                {
                                    intent.SetPackage(id1);
                                    itemView.Context.StartActivity(intent);
                                }
                                catch (ActivityNotFoundException)
                                {
                                    // Chrome is not installed.
                                    FlagId4Fail = true;
                                }
                            }

                            if (FlagId3Fail && FlagId4Fail)
                            {
                                intent.SetPackage(null);
                                itemView.Context.StartActivity(intent);
                            }
                        }
                        return;
                    }
                    else if (model.FileType == FileManager.FileTypes.Audio ||
                    model.FileType == FileManager.FileTypes.Image || model.FileType == FileManager.FileTypes.Video)
                    {
                        // Only downloaded audio, image and video items are passed on (links, which
                        // count as downloaded but have no stored file, open in the browser). With the
                        // full list of ids, the media viewer can page between them starting at the
                        // tapped one. For example, with files [img(3), pdf(5), video(8)] all
                        // downloaded, IDS is [3, 8].
                        var downloadedModels = Adapter.files.Where(x => x.Downloaded && !x.IsBigBlueButtonUrl).ToList();
                        downloadedModels = downloadedModels.Where(x => x.FileType == FileManager.FileTypes.Image ||
                        x.FileType == FileManager.FileTypes.Video || x.FileType == FileManager.FileTypes.Audio).ToList();


                        // The ids are copied into a long[] because the media viewer receives them
                        // as a long array extra.
                        long[] toArray = new long[downloadedModels.Count];
                        for (int i = 0; i < downloadedModels.Count; i++)
                        {
                            toArray[i] = downloadedModels[i].Id;
                        }

                        var intent = new Intent(Adapter.context, typeof(ShowMediaActivity));
                        // The tapped id tells the viewer where to start within IDS.
                        intent.PutExtra(ShowMediaActivity.SELECTED_ID, model.Id);
                        intent.PutExtra(ShowMediaActivity.IDS, toArray);

                        Adapter.context.StartActivity(intent);
                    }
                    else if (model.FileType == FileManager.FileTypes.Folder)
                    {
                        ShowFilesInFolder(model);
                    }
                    else if (model.FileType == FileManager.FileTypes.Pdf)
                    {
                        // When permission is still needed, the request is made and this tap ends;
                        // the open is not retried afterwards, so the user has to tap again after
                        // granting it.
                        if (ReadExternalStoragePermission.NeedsPermissionRequest(ItemView.Context, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
                        {
                            ReadExternalStoragePermission.RequestPermissionsAsync(ItemView.Context, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
                            return;
                        }

                        // Path.Combine with a single argument just returns the Personal folder
                        // path.
                        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                        string filePath;
                        // These names match those written by the download methods. For example, a
                        // teacher file with EducationalCalendarFileId 42 is stored as
                        // "teacher_42", and a session file with SessionFileNameId 7 as "7".
                        if (model.IsTeacherFile)
                            filePath = Path.Combine(folder, "teacher_" + model.EducationalCalendarFileId.ToString());
                        else
                            filePath = Path.Combine(folder, model.SessionFileNameId.ToString());

                        // The stored file has no extension, so it is copied under the app's
                        // external Documents/tmp folder with a .pdf name built from the title,
                        // which the viewing app can show.
                        var tempPath = Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDocuments).Path + "/tmp";

                        if (!Directory.Exists(tempPath))
                        {
                            Directory.CreateDirectory(tempPath);
                        }

                        var title = "handout";
                        // Characters not allowed in file names are split out and rejoined with
                        // underscores; on Android "/" is one of them, so "Week 1/2" becomes "Week
                        // 1_2". A null or empty title keeps "handout".
                        if (!string.IsNullOrEmpty(model.Title))
                            title = string.Join("_", model.Title.Split(Path.GetInvalidFileNameChars()));

                        var tempFile = $"{tempPath}/{title}.pdf";
                        // Overwriting lets the same item be reopened; two items with the same
                        // cleaned title share one temp file, and the later one replaces the
                        // earlier.
                        File.Copy(filePath, tempFile, true);
                        var f = new Java.IO.File(tempFile);

                        var intent = new Intent(Intent.ActionView);
                        // SetFlags replaces any earlier flags; the read grant lets the viewer app
                        // read the content URI produced below.
                        intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.GrantReadUriPermission);

                        // The FileProvider authority is the package name plus ".provider", and it
                        // has to match the authority declared for the app's provider.
                        var packageName = itemView.Context.PackageName + ".provider";
                        Uri path = FileProvider.GetUriForFile(itemView.Context, packageName, f);
                        intent.SetDataAndType(path, "application/pdf");
                        try
                        {
                            itemView.Context.StartActivity(intent);
                        }
                        catch (ActivityNotFoundException)
                        {
                            Utils.ShowAlert(itemView.Context, itemView.Context.GetString(Resource.String.no_app_found_for_this_url), InteractiveAlertStyle.Error);
                        }
                    }
                    else
                    {
                        Utils.ShowAlert(itemView.Context, itemView.Context.GetString(Resource.String.file_stream_not_supported), InteractiveAlertStyle.Error);
                    }
                };


                // Looks up the Tbl_File row by model.Id, rebuilds the stored path from that row,
                // and launches ACTION_VIEW with the row's MIME type. It does nothing when there is
                // no row or the file is missing.
                Action actInternal = () =>
                {
                    try
                    {

                        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                        string filePath = null;
                        // model.Id is set by SaveFile after a download or by OnBindViewHolder when
                        // it restores the state from the table.
                        var tblFile = db.Table<Tbl_File>().FirstOrDefault(x => x.Id == model.Id);
                        if (tblFile != null)
                        {
                            if (tblFile.IsEducationalCalendarFile)
                                filePath = Path.Combine(folder, "teacher_" + tblFile.EducationalCalendarFileId.ToString());
                            else
                                filePath = Path.Combine(folder, tblFile.SessionFileNameId.ToString());

                            if (File.Exists(filePath))
                            {
                                filePath = FileManager.GetFilePathFromActivityResultForUpload(ItemView.Context, Uri.Parse(filePath));
                                Android.Net.Uri path;
                                if (!string.IsNullOrEmpty(filePath) && filePath.StartsWith("content://"))
                                {
                                    // file picked from MediaStore
                                    path = Uri.Parse(filePath);
                                }
                                else
                                {
                                    // file picked from external storage
                                    Java.IO.File sdCard = new Java.IO.File(filePath);
                                    // A plain path has to be wrapped by the FileProvider so
                                    // another app can be granted read access to it.
                                    path = FileProvider.GetUriForFile(
                                                Application.Context,
                                                Application.Context.PackageName + ".provider",
                                                sdCard);
                                }

                                var mimeType = FileManager.GetMimeType(tblFile.FileType);

                                var intent = new Intent(Intent.ActionView);
                                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                                intent.SetDataAndType(path, mimeType);
                                ItemView.Context.StartActivity(intent);
                            }
                        }

                    }
                    catch (ActivityNotFoundException)
                    {
                        Utils.ShowAlert(ItemView.Context, ItemView.Context.GetString(Resource.String.no_app_found_for_this_url), InteractiveAlertStyle.Error);
                    }
                    catch (Java.Lang.Exception exp)
                    {
                        Utils.ToastShow(ItemView.Context, exp.Message, true);
                    }
                    catch (Exception exp)
                    {
                        Utils.ToastShow(ItemView.Context, exp.Message, true);
                    }
                };

                if (model.FileType == FileManager.FileTypes.Folder)
                {
                    ShowFilesInFolder(model);

                    return;
                }

                // Browser links and devices where opening in another app is not allowed go
                // straight to act. Otherwise the sheet's first button runs act and its second runs
                // actInternal.
                if (Adapter.allowOpenInDevice && !model.IsBigBlueButtonUrl)
                    ShowModalOpenType(act, actInternal);
                else
                    act();
            }


            /// <summary>
            /// Shows a two-button bottom sheet; the first button runs the first argument and the
            /// second button runs the second, whatever their parameter names say.
            /// </summary>
            private void ShowModalOpenType(Action actInternal, Action actExternal)
            {
                // The as-cast yields null when the holder's context is not an Activity.
                var sheet = new MyBottomSheetDialog(ItemView.Context as Activity);
                var btns = new List<MyBottomSheetActionButton>()
                {
                    new MyBottomSheetActionButton(){
                        Title = ItemView.Context.GetString(Resource.String.open_in_app),
                        IconResourceID = global::Android.Resource.Drawable.IcMenuSearch,
                        Action = () =>
                        {
                            actInternal();
                            return true;
                        }
                    },
                    new MyBottomSheetActionButton(){
                        Title = ItemView.Context.GetString(Resource.String.open_in_new_app),
                        IconResourceID = global::Android.Resource.Drawable.IcMediaPlay,
                        Action = () =>
                        {
                            actExternal();
                            return true;
                        }
                    }
                };

                sheet.Show(ItemView.Context.GetString(Resource.String.choice_file_display_method), btns);
            }
            /// <summary>
            /// The same two-button sheet for an item that is not downloaded yet: the first button
            /// downloads and the second opens the remote URL.
            /// </summary>
            private void ShowModalDownloadType(Action actDownload, Action actOpen)
            {
                var sheet = new MyBottomSheetDialog(ItemView.Context as Activity);
                var btns = new List<MyBottomSheetActionButton>()
                {
                    new MyBottomSheetActionButton(){
                        Title = ItemView.Context.GetString(Resource.String.download_to_device),
                        IconResourceID = global::Android.Resource.Drawable.ArrowDownFloat,
                        Action = () =>
                        {
                            actDownload();
                            return true;
                        }
                    },
                    new MyBottomSheetActionButton(){
                        Title = ItemView.Context.GetString(Resource.String.open_in_new_app),
                        IconResourceID = global::Android.Resource.Drawable.IcMediaPlay,
                        Action = () =>
                        {
                            actOpen();
                            return true;
                        }
                    }
                };

                sheet.Show(ItemView.Context.GetString(Resource.String.choice_file_display_method), btns);
            }
            /// <summary>
            /// Sets the folder title on the adapter's shared session object, then passes the whole
            /// session as JSON to ManageFilesActivity. The title stays on that object, so each
            /// folder opened later overwrites it.
            /// </summary>
            private void ShowFilesInFolder(EducationalFileModel model)
            {
                Adapter.selectedSession.FolderTitle = model.Title;
                var data = JsonConvert.SerializeObject(Adapter.selectedSession);

                var intent = new Intent(Adapter.context, typeof(ManageFilesActivity));
                intent.PutExtra(ManageFilesActivity.SELECTED_SESSION, data);
                Adapter.context.StartActivity(intent);
            }

            /// <summary>
            /// Marks the item as downloading and switches the tile to its in-progress look before
            /// any network work. Teacher files without a URL get the spinner, because their single
            /// response gives no byte count; other files get the percentage bar.
            /// </summary>
            private async Task StartDownload(EducationalFileModel model)
            {
                model.Downloading = true;
                model.Downloaded = false;

                if (model.IsTeacherFile && string.IsNullOrEmpty(model.Url))
                {
                    progress.Alpha = 1;
                    valueProgress.Alpha = 0;
                }
                else
                {
                    progress.Alpha = 0;
                    valueProgress.Alpha = 1;
                }

                ivDownload.Visibility = ViewStates.Visible;
                ivFile.Alpha = 0.5f;
                ivDownload.SetImageResource(Resource.Drawable.ic_24dp_close);

                if (model.IsTeacherFile && string.IsNullOrEmpty(model.Url))
                {
                    // By the time the request returns, CancelDownload may already have cleared
                    // Downloading. Only a failure that happens while the item is still downloading
                    // goes into failedDownloads, so a cancelled item can still be restarted by
                    // auto-download.
                    var isSuccess = await DownloadTeacherFileAsync(model);
                    if (!isSuccess && model.Downloading)
                        Adapter.failedDownloads.Add(model);
                    model.Downloading = false;
                    model.Downloaded = isSuccess;
                    // The index is looked up again because, by this point, the holder may be bound
                    // to a different position.
                    Adapter.NotifyItemChanged(Adapter.files.IndexOf(model));
                }
                else
                {
                    // Returns at once; completion is handled by the WebClient events set up
                    // inside.
                    DownloadFileAsync(model);
                }
            }
            /// <summary>
            /// Requests the file from AppConstant.DownloadTeacherFile followed by the id, then
            /// decodes the base64 and writes the bytes to "teacher_&lt;id&gt;". It returns false
            /// when the request fails, the string is empty, the base64 is invalid, the download was
            /// cancelled, or anything throws.
            /// </summary>
            private async Task<bool> DownloadTeacherFileAsync(EducationalFileModel model)
            {
                var url = AppConstant.DownloadTeacherFile + model.EducationalCalendarFileId.ToString();
                var result = await HttpClientHelper.RequestWebApiAsync(Adapter.context, url, RequestTypes.GetData);
                if (result.Success)
                {
                    try
                    {
                        var content = result.Content;
                        // The body is a JSON-encoded string, so it is deserialized to strip the
                        // quotes and escapes before base64 decoding.
                        var base64 = JsonConvert.DeserializeObject<string>(content);
                        if (!string.IsNullOrEmpty(base64))
                        {
                            byte[] blob = null;
                            try
                            {
                                // Invalid base64 leaves blob null, which the check below turns
                                // into a false result.
                                blob = System.Convert.FromBase64String(base64);
                            }
                            catch { }

                            // Downloading is checked again so a download cancelled during the
                            // request writes no file and records no row.
                            if (blob != null && model.Downloading)
                            {
                                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "teacher_" + model.EducationalCalendarFileId.ToString());
                                File.WriteAllBytes(path, blob);

                                var isSuccess = SaveFile(model);
                                return isSuccess;
                            }
                        }
                        return false;
                    }
                    catch
                    {
                        return false;
                    }
                }

                return false;
            }
            /// <summary>
            /// Returns without waiting: the WebClient downloads in the background, and its events
            /// update the progress, the item's state and Downloads.
            /// </summary>
            private void DownloadFileAsync(EducationalFileModel model)
            {
                try
                {
                    using (var client = new WebClient())
                    {
                        string localPath;
                        // A positive SessionFileNameId names the file after that id; otherwise the
                        // "teacher_" name is used, matching the paths read when opening.
                        if (model.SessionFileNameId > 0)
                            localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), model.SessionFileNameId.ToString());
                        else
                            localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "teacher_" + model.EducationalCalendarFileId.ToString());


                        // Progress events are posted to the UI thread. The percentage is the bytes
                        // received divided by the file size held in the bar's Tag, times 100; for
                        // example, 512,000 of 2,048,000 bytes gives 25. Any conversion error is
                        // swallowed.
                        client.DownloadProgressChanged += (s, e) =>
                        {
                            valueProgress.Post(() =>
                            {
                                try
                                {
                                    valueProgress.Progress = (int)(((double)e.BytesReceived / (double)valueProgress.Tag) * 100);
                                }
                                catch { }
                            });
                        };
                        // Success needs no error, no cancellation and a stored row. Failures that
                        // are not cancellations go into failedDownloads, so binding does not
                        // restart them automatically. The tile is then refreshed by its current
                        // index.
                        client.DownloadFileCompleted += (s, e) =>
                        {
                            var success = false;
                            if (e.Error == null && !e.Cancelled)
                            {
                                success = SaveFile(model);
                            }
                            if (!success && !e.Cancelled)
                                Adapter.failedDownloads.Add(model);

                            model.Downloading = false;
                            model.Downloaded = success;

                            Adapter.NotifyItemChanged(Adapter.files.IndexOf(model));

                            try
                            {
                                // Entries are matched by SessionFileNameId only, so the first
                                // entry with that id is the one removed.
                                var webItem = Adapter.Downloads.FirstOrDefault(x => x.SessionFileNameId == model.SessionFileNameId);
                                if (webItem != null)
                                {
                                    Adapter.Downloads.Remove(webItem);
                                }
                            }
                            catch { }
                        };

                        // An existing file at the path is removed before the new download writes
                        // to it.
                        if (File.Exists(localPath))
                            File.Delete(localPath);

                        // The expected size is kept on the bar itself so the progress handler can
                        // reach it without the model.
                        valueProgress.Tag = model.FileSize;
                        client.DownloadFileAsync(new System.Uri(model.Url), localPath);

                        // The entry lets CancelDownload, CancelDownloads and IsDownloading find
                        // this transfer.
                        Adapter.Downloads.Add(new WebClientItem()
                        {
                            Download = client,
                            SessionFileNameId = model.SessionFileNameId,
                        });
                    }
                }
                catch (Exception)
                {
                }
            }
            /// <summary>
            /// Writes the Tbl_File row that marks the item as downloaded for later binds and for
            /// actInternal, and copies the row's Id back onto the model. Any exception gives false.
            /// </summary>
            private bool SaveFile(EducationalFileModel model)
            {
                try
                {
                    var tblFile = new Tbl_File()
                    {
                        EducationalCalendarFileId = model.EducationalCalendarFileId,
                        SessionFileNameId = model.SessionFileNameId,
                        IsEducationalCalendarFile = model.IsTeacherFile,
                        FileType = (byte)model.FileType,
                    };

                    db.Insert(tblFile);
                    model.Id = tblFile.Id;

                    return true;
                }
                catch { }
                return false;
            }
            /// <summary>
            /// Asks the matching WebClient to cancel, if there is one; teacher downloads have no
            /// entry and are stopped only through the Downloading flag. The tile is reset to the
            /// download icon immediately, without waiting for the completion event.
            /// </summary>
            private void CancelDownload(EducationalFileModel model)
            {
                try
                {
                    var webItem = Adapter.Downloads.FirstOrDefault(x => x.SessionFileNameId == model.SessionFileNameId);
                    if (webItem != null)
                    {
                        webItem.Download.CancelAsync();
                    }
                }
                catch { }

                model.Downloading = false;
                model.Downloaded = false;
                valueProgress.Progress = 0;
                progress.Alpha = 0;
                valueProgress.Alpha = 0;
                ivDownload.Visibility = ViewStates.Visible;
                ivFile.Alpha = 0.5f;
                ivDownload.SetImageResource(Resource.Drawable.ic_download);
            }
        }


        /// <summary>
        /// True while any WebClient entry remains in Downloads; teacher-file requests are not
        /// tracked there.
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                return Downloads.Any();
            }
        }
        private Context context;
        /// <summary>
        /// Shared with the caller and indexed by the position stored in each tile's tag.
        /// </summary>
        private List<EducationalFileModel> files;
        private LayoutInflater inflater;
        /// <summary>
        /// Side length in pixels for every square tile.
        /// </summary>
        private int width;
        private SessionFileModel selectedSession;

        /// <summary>
        /// autoDownload starts false; the AutoDownload setter turns it on later.
        /// </summary>
        public FilesAdapter(Context context, List<EducationalFileModel> files, int width, SessionFileModel selectedSession, bool allowOpenInDevice)
        {
            this.context = context;
            this.files = files;
            this.width = width;
            this.selectedSession = selectedSession;
            this.allowOpenInDevice = allowOpenInDevice;

            inflater = LayoutInflater.From(context);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(Resource.Layout.files_adapter_layout, parent, false);
            var viewHolder = new FilesViewHolder(this, view);
            return viewHolder;
        }
        /// <summary>
        /// Writes the position into the tile's tag for the click handlers, then shows one of three
        /// states: downloaded, downloading or idle.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as FilesViewHolder;
            var model = files[position];

            viewHolder.ItemView.Tag = position;
            viewHolder.tvTitle.Text = model.Title;

            if (!model.Downloaded)
            {
                // Restores the downloaded state from the local table, so downloads recorded
                // earlier show as downloaded.
                var tblFile = db.Table<Tbl_File>().FirstOrDefault(x => x.IsEducationalCalendarFile == model.IsTeacherFile &&
                ((model.IsTeacherFile && x.EducationalCalendarFileId == model.EducationalCalendarFileId) ||
                (!model.IsTeacherFile && x.SessionFileNameId == model.SessionFileNameId)));
                if (tblFile != null)
                {
                    model.Downloaded = true;
                    model.Id = tblFile.Id;
                }
            }
            // The icon is set before the state, and the state only changes the icon's alpha.
            SetIcon(viewHolder.ivFile, model);

            if (model.Downloaded)
            {
                viewHolder.progress.Alpha = 0;
                viewHolder.valueProgress.Alpha = 0;
                viewHolder.ivDownload.Visibility = ViewStates.Gone;
                viewHolder.ivFile.Alpha = 1;
            }
            else if (model.Downloading)
            {
                if (model.IsTeacherFile)
                {
                    viewHolder.progress.Alpha = 1;
                    viewHolder.valueProgress.Alpha = 0;
                }
                else
                {
                    viewHolder.progress.Alpha = 0;
                    viewHolder.valueProgress.Alpha = 1;
                }
                viewHolder.ivDownload.Visibility = ViewStates.Visible;
                viewHolder.ivFile.Alpha = 0.5f;
                viewHolder.ivDownload.SetImageResource(Resource.Drawable.ic_24dp_close);
            }
            else
            {
                viewHolder.progress.Alpha = 0;
                viewHolder.valueProgress.Alpha = 0;
                viewHolder.ivDownload.Visibility = ViewStates.Visible;
                viewHolder.ivFile.Alpha = 0.5f;
                viewHolder.ivDownload.SetImageResource(Resource.Drawable.ic_download);
            }

            // In auto-download mode, binding any idle tile whose download has not failed starts
            // its download by simulating the button click.
            if (!model.Downloaded && !model.Downloading && autoDownload && !failedDownloads.Contains(model))
                viewHolder.ivDownload.CallOnClick();

        }

        /// <summary>
        /// When MinPicUrl is set, the thumbnail is loaded with Glide. Otherwise a drawable is
        /// chosen by type; browser links and video share the same drawable, and an unlisted type
        /// leaves the ImageView unchanged.
        /// </summary>
        private void SetIcon(ImageView ivFile, EducationalFileModel model)
        {
            if (model.IsBigBlueButtonUrl)
            {
                ivFile.SetImageResource(Resource.Drawable.v);
                return;
            }
            if (string.IsNullOrEmpty(model.MinPicUrl))
            {
                switch (model.FileType)
                {
                    default:
                        {
                            return;
                        }
                    case Helpers.FileManager.FileTypes.Image:
                        {
                            ivFile.SetImageResource(Resource.Drawable.format_image);
                        }
                        break;
                    case Helpers.FileManager.FileTypes.Video:
                        {
                            ivFile.SetImageResource(Resource.Drawable.v);
                        }
                        break;
                    case Helpers.FileManager.FileTypes.Pdf:
                        {
                            ivFile.SetImageResource(Resource.Drawable.format_pdf);
                        }
                        break;
                    case Helpers.FileManager.FileTypes.PowerPoint:
                        {
                            ivFile.SetImageResource(Resource.Drawable.format_ppt);
                        }
                        break;
                    case Helpers.FileManager.FileTypes.File:
                        {
                            ivFile.SetImageResource(Resource.Drawable.format_file);
                        }
                        break;
                    case Helpers.FileManager.FileTypes.Audio:
                        {
                            ivFile.SetImageResource(Resource.Drawable.format_audio);
                        }
                        break;
                    case Helpers.FileManager.FileTypes.Folder:
                        {
                            ivFile.SetImageResource(Resource.Drawable.ic_folder_24px);
                        }
                        break;
                }
            }
            else
            {
                var options = new RequestOptions();
                // On fresh options IsMemoryCacheable is true, so this call passes false and the
                // memory cache stays in use.
                options.SkipMemoryCache(!options.IsMemoryCacheable);
                options.DiskCacheStrategy_T(DiskCacheStrategy.All);
                options.DontAnimate_T();
                options.DontTransform_T();

                Glide.With(context)
                    .Load(model.MinPicUrl)
                    .Apply(options)
                    .Into(ivFile);
            }
        }

        /// <summary>
        /// Asks each tracked WebClient to cancel; the completion handlers then clear the state and
        /// remove the entries. Any exception ends the loop early.
        /// </summary>
        internal void CancelDownloads()
        {
            try
            {
                foreach (var item in Downloads)
                {
                    item.Download.CancelAsync();
                }
            }
            catch { }
        }

        public override int ItemCount => files.Count;
        /// <summary>
        /// Static, so one instance is shared by every FilesAdapter.
        /// </summary>
        static readonly DB db = new DB();
        private List<WebClientItem> Downloads = new List<WebClientItem>();
        /// <summary>
        /// Items whose download failed; binding skips them when starting downloads automatically.
        /// </summary>
        private HashSet<EducationalFileModel> failedDownloads = new HashSet<EducationalFileModel>();
        private bool autoDownload;
        private bool allowOpenInDevice;

        /// <summary>
        /// Turning auto-download on clears the failed set so those items are retried. When any item
        /// is idle, the list is rebound and OnBindViewHolder clicks download on each bound idle
        /// tile. For example, with 5 files of which 2 are downloaded, the 3 idle tiles start
        /// downloading as they are bound. Turning it off also rebinds, but binding then starts
        /// nothing.
        /// </summary>
        public bool AutoDownload
        {
            get { return autoDownload; }
            internal set
            {
                autoDownload = value;
                if (value)
                    failedDownloads.Clear();
                if (files != null)
                {
                    if (files.Any(x => !x.Downloaded && !x.Downloading))
                        NotifyDataSetChanged();
                }
            }
        }
    }
}
