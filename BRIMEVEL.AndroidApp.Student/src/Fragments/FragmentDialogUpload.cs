/*
 * Shows a progress dialog that the user cannot dismiss, and uploads the model's files one after
 * another. For each file it asks the web API to validate the upload and return a server path. It
 * then streams the file there while a progress event updates the bar on the UI thread, and for
 * images it also sends a thumbnail. The model reaches OnCreate as JSON in the fragment arguments,
 * written by Instance. A worker task and the upload callback share the uploading, uploadFinished,
 * SuccessUploaded and errorMessage fields. OnUploadCompleted waits on uploadFinished, then
 * dismisses the dialog and turns SuccessUploaded into its result.
 */
using BRIMEVEL.AndroidApp.Student.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    public class FragmentDialogUpload : AndroidX.Fragment.App.DialogFragment
    {
        /// <summary>
        /// Sent only in the Practice validation URL.
        /// </summary>
        public long CalendarId { get; set; }
        /// <summary>
        /// Sent, with QuestionNumber and CodedClassId, only in the online test validation URL;
        /// stays -1 unless the caller sets it.
        /// </summary>
        public int SessionNumber { get; set; } = -1;
        public int QuestionNumber;
        /// <summary>
        /// Chooses the validation endpoint; Instance sets it directly rather than storing it in
        /// Arguments.
        /// </summary>
        public UploadTypes UploadType { get; set; }
        public string CodedClassId { get; set; }
        /// <summary>
        /// Replaced with a new list when the worker starts, then gets one entry per file whose
        /// upload succeeded, in upload order. RelativeUrl is never set here.
        /// </summary>
        public List<DownloadModel> ListDownloads { get; set; }
        private FragmentDialogUploadModel UploadModel;
        /// <summary>
        /// Becomes true when the loop stops for any reason, or shortly after the cancel button is
        /// pressed. It stops progress updates to the UI and releases OnUploadCompleted.
        /// </summary>
        private bool uploadFinished;
        /// <summary>
        /// Tri-state outcome: null means cancelled (also the initial value), false means some file
        /// failed, and true means every file handled so far succeeded.
        /// </summary>
        private bool? SuccessUploaded;
        /// <summary>
        /// Recreated for each file, so the cancel button only reaches the upload in progress.
        /// </summary>
        private UploadProgressEvents uploadProgress;
        /// <summary>
        /// Holds the server's message from a rejected validation, and is cleared before each file
        /// is checked.
        /// </summary>
        private string errorMessage;

        public class UploadFileModel
        {
            public string Src { get; set; }
            public string Key { get; set; }
        }

        public class FragmentDialogUploadModel
        {
            public List<UploadFileModel> Files { get; set; }
            public string Title { get; set; }
        }

        public class DownloadModel
        {
            public string Key { get; set; }
            public string Url { get; set; }
            public string LocalFile { get; set; }
            public string RelativeUrl { get; set; }
        }

        public enum UploadTypes
        {
            Practice,
            TermicOnlineTest,
            SessionOnlineTest
        }

        /// <summary>
        /// The model goes into the Bundle as a JSON string under "MODEL", because a Bundle holds
        /// only simple values; OnCreate reads it back.
        /// </summary>
        public static FragmentDialogUpload Instance(FragmentDialogUploadModel model, UploadTypes UploadType)
        {
            FragmentDialogUpload f = new FragmentDialogUpload();
            Android.OS.Bundle bundle = new Android.OS.Bundle();
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(model);
            bundle.PutString("MODEL", json);
            f.Arguments = bundle;
            f.UploadType = UploadType;
            return f;
        }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var b = Arguments;
            // Requires Arguments set by Instance; without them b is null and GetString throws.
            string model = b.GetString("MODEL");
            UploadModel = Newtonsoft.Json.JsonConvert.DeserializeObject<FragmentDialogUploadModel>(model);
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;

            // The width is the screen width less a fixed margin, and the height wraps the content.
            Dialog.Window.SetLayout(Helpers.Utils.getScreenWidth(Activity) - 59, Android.Views.ViewGroup.LayoutParams.WrapContent);

        }

        /// <summary>
        /// Copies the bytes behind a content URI into dest in 1 KB chunks, stopping when Read
        /// returns 0 or -1. An exception ends the copy silently, and the output stream is closed in
        /// finally.
        /// </summary>
        private void copyFileStream(Java.IO.File dest, Android.Net.Uri uri, Android.Content.Context context)
        {
            Java.IO.OutputStream outputStream = null;

            try
            {
                var inputStream = context.ContentResolver.OpenInputStream(uri);
                outputStream = new Java.IO.FileOutputStream(dest);
                byte[] buf = new byte[1024];
                int len;
                while ((len = inputStream.Read(buf)) > 0)
                {
                    outputStream.Write(buf, 0, len);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                outputStream?.Close();
            }
        }

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The back key and outside touches cannot close the dialog, so the cancel button is
            // the only way to stop.
            Cancelable = false;

            var mainForm = View.FindViewById<Android.Widget.LinearLayout>(Resource.Id.form);
            var progressBar = View.FindViewById<Android.Widget.ProgressBar>(Resource.Id.progress_bar);
            var mainProgress = View.FindViewById<Android.Widget.ProgressBar>(Resource.Id.progress);
            // The progress bar fills in the same direction as the app's RTL setting.
            progressBar.LayoutDirection = PreferencesManager.IsRtl ? Android.Views.LayoutDirection.Rtl : Android.Views.LayoutDirection.Ltr;
            var tvTitle = View.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tv_title);
            var tvPercent = View.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tv_percent);
            var tvDesc = View.FindViewById<Widgets.WelnenexTextView>(Resource.Id.tv_desc);
            var btnCancel = View.FindViewById<Android.Widget.Button>(Resource.Id.btncancel);
            btnCancel.Click += BtnCancel_Click;

            try
            {
                tvTitle.Text = UploadModel.Title;
                tvDesc.Text = "1/" + UploadModel.Files.Count.ToString();
                // The loop runs on a pool thread because it blocks with Thread.Sleep. Every view
                // change goes through RunOnUiThread.
                Task.Run(async () =>
                {
                    ListDownloads = new List<DownloadModel>();
                    for (int i = 0; i < UploadModel.Files.Count; i++)
                    {
                        var file = UploadModel.Files[i];
                        // Returns 0 for a missing file; the size goes both into the validation URL
                        // and into the percent calculation.
                        long fileSize = GetFileSize(file.Src);
                        Models.UploadInfoModel ftp = null;



                        uploadProgress = new UploadProgressEvents(new CancellationTokenSource());
                        uploadProgress.ProgressChanged += (s, recivedBytes) =>
                        {
                            var percent = 0;
                            try
                            {
                                // For example, 512000 bytes received of 2048000 gives 0.25 * 100,
                                // so 25.
                                percent = (int)((double)recivedBytes / fileSize * 100);
                            }
                            catch
                            {

                            }

                            string percentText = "";
                            try
                            {
                                // Builds a text such as received/total, each part formatted by the
                                // Utils size helper.
                                percentText = Helpers.Utils.GetFileSize(recivedBytes) + "/" + Helpers.Utils.GetFileSize(fileSize);
                            }
                            catch
                            {

                            }

                            // The flag is checked both before posting and again on the UI thread,
                            // so no update lands after the upload has finished or been cancelled.
                            if (uploadFinished)
                                return;
                            try
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    if (uploadFinished)
                                        return;
                                    try
                                    {
                                        tvPercent.Text = percentText;
                                        progressBar.Post(() =>
                                        {
                                            try
                                            {
                                                progressBar.Progress = percent;
                                            }
                                            catch
                                            {

                                            }
                                        });
                                    }
                                    catch
                                    {

                                    }
                                });
                            }
                            catch
                            {

                            }


                        };

                        bool uploading = true;
                        // Before each file the form is hidden, the progress view shown, the bar
                        // reset to 0 and the counter set; the second of three files shows 2/3.
                        Activity.RunOnUiThread(() =>
                        {
                            mainForm.Alpha = 0;
                            mainProgress.Alpha = 1;
                            progressBar.Post(() =>
                            {
                                progressBar.Progress = 0;
                            });
                            tvDesc.Text = (i + 1).ToString() + "/" + UploadModel.Files.Count.ToString();
                            tvTitle.Text = UploadModel.Title;
                        });
                        string apiUrl = null;
                        // Both online test types share one endpoint, while Practice uses another
                        // keyed by CalendarId.
                        if (UploadType == UploadTypes.TermicOnlineTest || UploadType == UploadTypes.SessionOnlineTest)
                        {
                            apiUrl = $"Api/Student/ValidateUploadOnlineTest/?fileName={Path.GetFileName(file.Src)}&fileSize={fileSize}&classId={CodedClassId}&questionNumber={QuestionNumber}&sessionNumber={SessionNumber}";
                        }
                        else if (UploadType == UploadTypes.Practice)
                        {
                            apiUrl = $"Api/Student/ValidateUploadPractice/?fileName={Path.GetFileName(file.Src)}&fileSize={fileSize}&calendarId={CalendarId}";
                        }

                        // A failed request ends the whole batch with SuccessUploaded false,
                        // without trying the remaining files.
                        var resultTask =await Helpers.HttpClientHelper.RequestWebApiAsync(Activity, apiUrl, Models.RequestTypes.GetData);

                        if (resultTask.Success == false)
                        {
                            SuccessUploaded = false;
                            uploading = false;
                            uploadFinished = true;
                            break;
                        }

                        // A null body becomes an empty model, so the Success check below reads its
                        // default instead of throwing.
                        ftp = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.UploadInfoModel>(resultTask.Content) ?? new Models.UploadInfoModel();
                        errorMessage = null;
                        if (ftp.Success == false)
                        {
                            errorMessage = ftp.Message;
                            SuccessUploaded = false;
                            uploading = false;
                            uploadFinished = true;
                            break;
                        }
                        // Passing the per-file progress object lets the upload report its bytes
                        // and lets Cancel reach it.
                        var uploadFile = new Models.UploadFileApiModel()
                        {
                            LocalFilePath = file.Src,
                            Progress = uploadProgress,
                            ServerFilePath = ftp.Path
                        };
                        // Not awaited; the continuation records the outcome and clears uploading,
                        // which the wait loop below polls. Success requires both a successful
                        // response and a body that deserializes to true.
                        HttpClientHelper.UploadAsync(Context, uploadFile,true).ContinueWith(async (task) =>
                        {
                            try
                            {
                                var result = task.Result;
                                if (result.Success && JsonConvert.DeserializeObject<bool>(result.Content))
                                {
                                    try
                                    {
                                        // Only images get a thumbnail, uploaded to the same server
                                        // path. A thumbnail error is logged and does not fail the
                                        // file.
                                        if (FileManager.GetFileTypeByName(file.Src) == FileManager.FileTypes.Image)
                                        {
                                            var thumbBytes = await Helpers.Utils.GetThumbnailByteArray(Activity, file.Src);
                                            Helpers.Utils.Upload(Context, thumbBytes, ftp.Path);




                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorManager.AddLog(ex);
                                    }
                                    // Set before the next file is processed; an earlier file's
                                    // failure is kept rather than replaced by a later success.
                                    if (SuccessUploaded != false)
                                        SuccessUploaded = true;
                                    ListDownloads.Add(new DownloadModel() { Key = file.Key, Url = ftp.DownloadUrl, LocalFile = file.Src });
                                }
                                else
                                {
                                    // A cancelled upload sets null, which the check after the wait
                                    // turns into stopping the batch.
                                    if (result.OperationCanceled == true)
                                        SuccessUploaded = null;
                                    else
                                        SuccessUploaded = false;
                                }
                                uploading = false;


                            }
                            catch (Exception ex)
                            {
                                ErrorManager.AddLog(ex, "Upload File");
                                SuccessUploaded = false;
                                uploading = false;
                            }
                        });


                        Activity.RunOnUiThread(() =>
                        {
                            Helpers.Utils.ShowHideViewWithAnimation(mainForm, mainProgress, true);
                        });



                        // Blocks this worker thread until the ContinueWith callback clears the
                        // flag, so files upload one at a time. If the callback throws (for example
                        // task.Result rethrowing), its catch clears the flag and marks a failure.
                        while (uploading)
                            Thread.Sleep(512);
                        // A plain failure does not stop the loop. With three files where the
                        // second fails, the third is still uploaded and the result stays false.
                        // Cancellation, or the cancel button's flag, stops it.
                        if (SuccessUploaded == null || uploadFinished)
                        {
                            uploadFinished = true;
                            break;
                        }
                        // Only after the last file is the batch marked finished by the loop
                        // itself.
                        if (i == UploadModel.Files.Count - 1)
                            uploadFinished = true;
                    }
                }).ContinueWith(t =>
                {
                    // A fault in the worker still sets the finished flag, so OnUploadCompleted's
                    // wait ends with a failure result.
                    if (t.IsFaulted)
                    {
                        ErrorManager.AddLog(t.Exception);
                        SuccessUploaded = false;
                        uploadFinished = true;
                    }
                }).GetAwaiter();
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// Returns 0 when the path does not exist or cannot be read.
        /// </summary>
        private long GetFileSize(string file)
        {
            try
            {
                if (!File.Exists(file))
                {
                    return 0;
                }
                var fi = new FileInfo(file);
                return fi.Length;

            }
            catch (Exception ex)
            {
            }
            return 0;
        }

        /// <summary>
        /// Cancels the current file's token, ignoring an error if no upload has started. After a
        /// short delay it marks the batch finished, which releases OnUploadCompleted even if the
        /// worker is still waiting.
        /// </summary>
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                uploadProgress.Cancel();
            }
            catch
            {
            }
            Task.Run(async () =>
            {
                await Task.Delay(59);
                uploadFinished = true;
            });
        }

        /// <summary>
        /// Polls every 256 ms on a pool thread until uploadFinished is true, then dismisses the
        /// dialog on the UI thread. It returns null for a cancel, otherwise SuccessUploaded
        /// together with errorMessage.
        /// </summary>
        public async Task<Models.OperationResult> OnUploadCompleted()
        {
            var result = await Task.Run(() =>
            {
                while (!uploadFinished) Thread.Sleep(256);
                Activity.RunOnUiThread(() =>
                {
                    Dismiss();
                });
                if (SuccessUploaded == null)
                    return null;
                else
                    return new Models.OperationResult() { Success = SuccessUploaded.Value, Message = errorMessage };

            });
            return result;

        }

        /// <summary>
        /// The layout is inflated without attaching it to the container; OnViewCreated looks up its
        /// views afterwards.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.fragment_dialog_upload, container, false);
        }
    }
}
