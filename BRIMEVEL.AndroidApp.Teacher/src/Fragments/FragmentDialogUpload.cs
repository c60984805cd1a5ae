/*
 * Uploads a list of local files one after another in a dialog that cannot be dismissed, and
 * reports the combined outcome. Instance stores the request model as JSON in the fragment's
 * arguments and OnCreate reads it back. OnViewCreated then starts a background loop that asks the
 * server to validate each file, uploads it and shows its progress on the UI thread. The loop, its
 * upload continuations and the caller share two flags: uploading ends the wait on the current
 * file, and uploadFinished lets OnUploadCompleted, which polls it, dismiss the dialog and return
 * OperationResult. ListDownloads collects the key, download URL and local path of each file that
 * uploaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using Exception = System.Exception;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class FragmentDialogUpload : DialogFragment
    {
        /// <summary>
        /// Read from the "MODEL" argument in OnCreate, so the fragment must be created through
        /// Instance for that argument to exist.
        /// </summary>
        private FragmentDialogUploadModel UploadModel;
        /// <summary>
        /// Shared result returned by OnUploadCompleted; the loop, the upload continuations and the
        /// fault handler all write to it.
        /// </summary>
        private OperationResult OperationResult = new OperationResult();
        /// <summary>
        /// Set once the run ends in any way (last file done, validation refused, cancel or fault);
        /// OnUploadCompleted waits on it, and progress handlers stop updating the UI once it is
        /// true.
        /// </summary>
        private bool uploadFinished;
        /// <summary>
        /// Replaced with a new list when the upload loop starts; one entry is added for each file
        /// the server confirms.
        /// </summary>
        public List<DownloadModel> ListDownloads { get; set; }
        public FragmentDialogUpload()
        {
            ListDownloads = new List<DownloadModel>();
        }
        /// <summary>
        /// Serializes the model to JSON under the "MODEL" key so it is kept in the fragment's
        /// Arguments bundle.
        /// </summary>
        public static FragmentDialogUpload Instance(FragmentDialogUploadModel model)
        {
            var frag = new FragmentDialogUpload();
            var args = new Bundle();
            var strModel = JsonConvert.SerializeObject(model);
            args.PutString("MODEL", strModel);
            frag.Arguments = args;
            return frag;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var mArgs = Arguments;
            var strModel = mArgs.GetString("MODEL");
            UploadModel = JsonConvert.DeserializeObject<FragmentDialogUploadModel>(strModel);

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.lyt_fragment_dialog_upload, container, false);
        }
        public override void OnResume()
        {
            base.OnResume();

            Dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogFragmentScaleAnimation;
             
            // The width follows the current screen width and is recomputed each time the dialog
            // resumes; the height wraps the content.
            Dialog.Window.SetLayout((Utils.getScreenWidth(Activity) - 59), ViewGroup.LayoutParams.WrapContent);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Back and outside touches cannot close the dialog, so it closes only through
            // OnUploadCompleted, after the run ends or Cancel is pressed.
            Cancelable = false;
            var mainForm = View.FindViewById<LinearLayout>(Resource.Id.mainform);
            var progressBar = View.FindViewById<ProgressBar>(Resource.Id.progressBar);
            var mainProgress = View.FindViewById<ProgressBar>(Resource.Id.mainProgress);
            progressBar.LayoutDirection = PreferencesManager.IsRtl ? LayoutDirection.Rtl : LayoutDirection.Ltr;
            var tvTitle = View.FindViewById<WelnenexTextView>(Resource.Id.title);
            var tvPercent = View.FindViewById<WelnenexTextView>(Resource.Id.percent);
            var tvDesc = View.FindViewById<WelnenexTextView>(Resource.Id.desc);
            var btnCancel = View.FindViewById<Button>(Resource.Id.btnCancel);
            btnCancel.Click += BtnCancel_Click;
            try
            {
                tvTitle.Text = UploadModel.Title;
                // With an empty Files list this shows "1/0", the loop body never runs, and
                // uploadFinished stays false until Cancel is pressed.
                tvDesc.Text = "1/" + UploadModel.Files.Count.ToString();
                Task.Run(async () =>
                {
                    ListDownloads = new List<DownloadModel>();
                    var canceled = false;
                    // Once any upload fails for a reason other than cancel, failed stays true. The
                    // loop goes on to the next file, and each later success writes Success =
                    // !failed, so the final result is still false.
                    var failed = false;
                    for (int i = 0; i < UploadModel.Files.Count; i++)
                    {

                        var file = UploadModel.Files[i];
                        var fileSize = GetFileSize(file.Src);
                        UploadInfoModel ftp = null;
                        // Each file gets a new progress object, and BtnCancel_Click cancels
                        // whichever one is current. A cancel stops the file that is uploading at
                        // that moment, and the loop then ends.
                        uploadProgress = new UploadProgressEvents(new CancellationTokenSource());
                        // Cleared by the upload continuation's finally block or by a validation
                        // failure; the polling loop further down waits on it.
                        var uploading = true;
                        uploadProgress.ProgressChanged += delegate (object s, int recivedBytes)
                        {
                            int percent = 0;
                            // Computed in double, so a zero file size does not throw; for example
                            // 512000 of 2048000 bytes gives 25.
                            try { percent = (int)((double)recivedBytes / (double)fileSize * 100); }
                            catch { }
                            string percentText = "";
                            try { percentText = Utils.GetFileSize(recivedBytes) + "/" + Utils.GetFileSize(fileSize); }
                            catch { }
                            if (uploadFinished)
                            {
                                return;
                            }
                            try
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    // Checked again inside the UI callback because the run can
                                    // finish between posting this callback and running it.
                                    if (uploadFinished)
                                    {
                                        return;
                                    }
                                    try
                                    {
                                        tvPercent.Text = percentText;
                                        progressBar.Post(() =>
                                        {
                                            try { progressBar.Progress = percent; }
                                            catch { }

                                        });
                                    }
                                    catch { }

                                });
                            }
                            catch
                            {

                            }
                        };
                        // Resets the dialog for the next file: progress goes back to 0 and the
                        // counter reads, for example, "2/5" when i is 1 of five files.
                        Activity.RunOnUiThread(() =>
                        {
                            mainForm.Alpha = 0f;
                            mainProgress.Alpha = 1f;
                            progressBar.Post(() =>
                            {
                                progressBar.Progress = 0;
                            });
                            tvDesc.Text = (i + 1).ToString() + "/" + UploadModel.Files.Count.ToString();
                            tvTitle.Text = UploadModel.Title;

                        });
                        //Validate Upload
                        string api;
                        // Practice uploads are validated with CalendarId only, while any other
                        // type also sends EntryId, so both properties must be set before the view
                        // is created.
                        if (UploadModel.UploadType == UploadTypes.Practice)
                        {
                            api = $"Api/Teacher/ValidateUploadPractice/?fileName={System.IO.Path.GetFileName(file.Src)}&fileSize={fileSize}&calendarId={CalendarId}";
                        }
                        else
                        {
                            api = $"Api/Teacher/ValidateUploadPracticeTip/?fileName={System.IO.Path.GetFileName(file.Src)}&fileSize={fileSize}&entryId={EntryId}&calendarId={CalendarId}";
                        }
                        // An exception thrown here faults the task and is handled by the
                        // ContinueWith at the end of the loop.
                        var validateResult = await HttpClientHelper.RequestWebApiAsync(Activity, api, RequestTypes.GetData);
                        // A refused or failed validation stops the whole run: no later files are
                        // tried, and the server's message, or a generic error text, becomes the
                        // result.
                        if (!validateResult.Success)
                        {
                            OperationResult.Success = false;
                            OperationResult.Message = string.IsNullOrEmpty(validateResult.Message) ? GetString(Resource.String.error_uploading) : validateResult.Message;
                            uploading = false;
                            uploadFinished = true;
                            break;
                        }
                        // The reply carries its own Success flag, the server Path the file is sent
                        // to and the DownloadUrl recorded for it.
                        ftp = JsonConvert.DeserializeObject<UploadInfoModel>(validateResult.Content);
                        if (!ftp.Success)
                        {
                            OperationResult.Success = false;
                            OperationResult.Message = string.IsNullOrEmpty(ftp.Message) ? GetString(Resource.String.error_uploading) : ftp.Message;
                            uploading = false;
                            uploadFinished = true;
                            break;
                        }

                        //DoUploadFile
                        var uploadFile = new UploadFileApiModel()
                        {
                            LocalFilePath = file.Src,
                            Progress = uploadProgress,
                            ServerFilePath = ftp.Path
                        };
                        // The continuation is an async lambda, so its finally block, and with it
                        // the end of the wait below, runs only after the thumbnail step and the
                        // ListDownloads entry. The returned awaiter is not used for waiting.
                        var t = HttpClientHelper.UploadAsync(Context, uploadFile, true).ContinueWith(async task =>
                        {
                            try
                            {

                                var result = await task;
                                var uploaded = result.Success;
                                if (uploaded)
                                {
                                    // A successful request is not enough: the response body must
                                    // also deserialize to true.
                                    uploaded = JsonConvert.DeserializeObject<bool>(result.Content);
                                }
                                if (uploaded)
                                {
                                    try
                                    {
                                        try
                                        {
                                            //Thumbnail
                                            if (FileManager.GetFileTypeByName(file.Src) == FileManager.FileTypes.Image)
                                            {
                                                var thumb = await Utils.GetThumbnailByteArray(Activity, file.Src);
                                                Utils.Upload(Context, thumb, ftp.Path);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ErrorManager.AddLog(ex);
                                        }
                                        OperationResult.Success = !failed;
                                        ListDownloads.Add(new DownloadModel()
                                        {
                                            Key = file.Key,
                                            Url = ftp.DownloadUrl,
                                            LocalFile = file.Src
                                        });
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    failed = true;
                                    // A cancel sets canceled, which breaks the loop below; other
                                    // errors set only failed, and the loop moves on to the next
                                    // file.
                                    if (result.OperationCanceled)
                                    {
                                        canceled = true;
                                        OperationResult.Success = false;
                                        OperationResult.Message = GetString(Resource.String.uploadCanceled);
                                    }
                                    else
                                    {
                                        OperationResult.Success = false;
                                        OperationResult.Message = GetString(Resource.String.error_uploading);
                                    }

                                }

                            }
                            catch (Exception ex)
                            {
                                ErrorManager.AddLog(ex, "Upload File");
                                failed = true;
                                OperationResult.Success = false;
                            }
                            finally
                            {
                                uploading = false;
                            }
                        }).GetAwaiter();

                        Activity.RunOnUiThread(() => Utils.ShowHideViewWithAnimation(mainForm, mainProgress, true, false));
                        // Polls every 512 ms on the background thread until the continuation or a
                        // validation failure clears uploading.
                        while (uploading)
                        {
                            Thread.Sleep(512);
                        }
                        // uploadFinished can also have been set by BtnCancel_Click or by the fault
                        // handler while this file was uploading.
                        if (canceled || uploadFinished)
                        {
                            break;
                        }

                        // Only the last file ends the run normally, which lets OnUploadCompleted
                        // dismiss the dialog.
                        if (i == UploadModel.Files.Count - 1)
                        {
                            uploadFinished = true;
                        }

                    }
                }).ContinueWith(task =>
                {
                    // An exception in the loop (a failed validation request, a detached fragment)
                    // ends the upload as failed, so OnUploadCompleted does not wait forever.
                    if (task.IsFaulted)
                    {
                        ErrorManager.AddLog(task.Exception);
                        OperationResult.Success = false;
                        uploadFinished = true;
                    }
                });
            }
            catch (Java.Lang.Exception Ex)
            {
                ErrorManager.AddLog(Ex);
            }
            catch (Exception Ex)
            {
                ErrorManager.AddLog(Ex);
            }
        }

        /// <summary>
        /// Returns 0 for a missing or unreadable file, and that 0 is then used in the validation
        /// request and in the progress text.
        /// </summary>
        private long GetFileSize(string file)
        {
            try
            {
                if (!File.Exists(file))
                {
                    return 0;
                }
                var info = new FileInfo(file);
                return info.Length;
            }
            catch (Exception Ex)
            {
                ErrorManager.AddLog(Ex);
                return 0;
            }
        }


        /// <summary>
        /// Src is the local path to upload; Key is copied into the matching DownloadModel so the
        /// caller can pair results with its inputs.
        /// </summary>
        public class UploadFileModel
        {
            public string Src { get; set; }
            public string Key { get; set; }
        }
        public class FragmentDialogUploadModel
        {
            public List<UploadFileModel> Files { get; set; }
            public string Title { get; set; }
            public UploadTypes UploadType { get; set; }
        }
        public class DownloadModel
        {
            public string Key { get; set; }
            public string Url { get; set; }
            public string RelativeUrl { get; set; }
            public string LocalFile { get; set; }
        }
        /// <summary>
        /// Practice selects the practice validation endpoint; TeacherTip selects the tip endpoint,
        /// which also needs EntryId.
        /// </summary>
        public enum UploadTypes { Practice, TeacherTip }
        private UploadProgressEvents uploadProgress;
        public long EntryId { get; set; }
        public long CalendarId { get; set; }
        /// <summary>
        /// Cancels the progress object of the file being uploaded, then sets uploadFinished after a
        /// 59 ms delay so the loop and OnUploadCompleted end even if nothing was uploading. Any
        /// exception from Cancel, such as before the first file sets uploadProgress, is ignored.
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
        /// The caller awaits this after showing the dialog. It polls uploadFinished every 256 ms on
        /// a pool thread, dismisses the dialog on the UI thread and returns the shared
        /// OperationResult, including its Message when one was set.
        /// </summary>
        public async Task<OperationResult> OnUploadCompleted()
        {
            var result = await Task.Run(() =>
            {
                while (!uploadFinished)
                {
                    Thread.Sleep(256);
                }
                Activity.RunOnUiThread(()=> {
                    Dismiss();
                });
                return OperationResult;

            });
            return result;
        }
    }
}
