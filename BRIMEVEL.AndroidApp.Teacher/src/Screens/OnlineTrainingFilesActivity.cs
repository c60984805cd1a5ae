/*
 * Shows a remote folder of online training files in a grid and lets the user open files, browse
 * into folders, delete entries, create folders and upload a picked file. The field currentFolder
 * holds the slash-separated path relative to the root. Folder clicks, back presses, successful
 * deletes and folder creations, and finished uploads change or reuse that path and then call
 * InitRequestsAsync, which fetches the listing and rebuilds the adapter through InitView. An
 * upload starts from the floating menu's picker, returns through OnActivityResult, is validated by
 * the server and then sent while the horizontal bar tracks its percentage. Storage permission is
 * requested on creation, and denying it closes the screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Clans.Fab;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using static Android.Icu.Text.CaseMap;
using static Android.Icu.Text.DateTimePatternGenerator;
using Environment = System.Environment;
using FileMode = System.IO.FileMode;
using Uri = System.Uri;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class OnlineTrainingFilesActivity : BaseActivity, View.IOnClickListener
    {
        private RecyclerView rvMain;
        private FloatingActionMenu btnUpload;

        SelectFileHelper fileSelector;
        private ProgressBar horizontalProgress;
        private ProgressBar mainProgress;
        Android.OS.Handler handler;
        private WelnenexTextView tvFolder;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.onlinetrainingfiles_Layout);
            // The base class gets a fresh bundle that carries only the screen title, not
            // savedInstanceState.
            Bundle bundle = new Bundle();
            bundle.PutString(BaseActivity.ACTIVITY_TITLE, GetString(Resource.String.txtOnlineTrainingFiles));
            base.OnCreate(bundle);
            // Bound to the main looper so that OnActivityResult and the upload continuation, which
            // may run on a pool thread, can post UI work.
            handler = new Android.OS.Handler(Looper.MainLooper);
            fileSelector = new SelectFileHelper(this);
            InitWidget();
            // The field initializer has already set currentFolder to "", so the first load lists
            // the root folder.
            InitRequestsAsync();

            // Request code 411 must match the check in OnRequestPermissionsResult, where a denied
            // first result finishes the activity.
            if (ReadExternalStoragePermission.NeedsPermissionRequest(this, 411))
            {
                ReadExternalStoragePermission.RequestPermissionsAsync(this, 411);
            }
        }
        protected override void OnDestroy()
        {
            try
            {
                // Stops an upload still in flight. uploadProgress is null before any upload and
                // after one completes, so the null check skips the call.
                uploadProgress?.Cancel();
            }
            catch
            {
            }
            base.OnDestroy();
        }
        private void InitWidget()
        {
            btnUpload = FindViewById<FloatingActionMenu>(Resource.Id.btnUpload);
            // This activity is the menu button's listener, so OnClick below handles opening and
            // closing the menu.
            btnUpload.SetOnMenuButtonClickListener(this);
            btnUpload.SetClosedOnTouchOutside(true);


            var btnGellary = FindViewById<FloatingActionButton>(Resource.Id.btnGallery);
            btnGellary.Click += BtnGallery_Click;
            var btnFile = FindViewById<FloatingActionButton>(Resource.Id.btnFile);
            btnFile.Click += BtnFile_Click;
            var btnCamera = FindViewById<FloatingActionButton>(Resource.Id.btnCamera);
            btnCamera.Click += BtnCamera_Click;
            var btnNewFolder = FindViewById<FloatingActionButton>(Resource.Id.btnNewFolder);
            btnNewFolder.Click += BtnNewFolder_Click;

            horizontalProgress = FindViewById<ProgressBar>(Resource.Id.progressBar_DownloadPercent);
            horizontalProgress.Visibility = ViewStates.Gone;

            mainProgress = FindViewById<ProgressBar>(Resource.Id.progressmain);
            mainProgress.Visibility = ViewStates.Gone;

            tvFolder = FindViewById<WelnenexTextView>(Resource.Id.tvFolder);
            tvFolder.Text = "";

            rvMain = FindViewById<RecyclerView>(Resource.Id.rv_main);
            // GetDimension returns pixels as a float. Integer division gives the column count, for
            // example a 1080 px screen and 300 px columns give 1080 / 300 = 3.
            var tempWidth = (int)Resources.GetDimension(Resource.Dimension.file_column_width);
            var spanLayout = Utils.ScreenWidth(this) / tempWidth;
            rvMain.SetLayoutManager(new PelvoRoGridLayoutManager(this, spanLayout));
        }

        private void BtnNewFolder_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder CreateFolderDialog = new AlertDialog.Builder(this);
            var font = FontSystem.Get_iran_sans(this);

            var title = new TextView(this)
            {
                Text = GetString(Resource.String.hintNameFolder),
                Typeface = font
            };
            title.SetPadding(14, 14, 14, 14);
            CreateFolderDialog.SetCustomTitle(title);

            EditText input = new EditText(this);
            input.InputType = InputTypes.ClassText;
            input.Typeface = font;
            CreateFolderDialog.SetView(input);

            // An empty name only closes the dialog. Otherwise the folder is created inside
            // currentFolder. CreateNewFolderAsync is not awaited, so the dialog closes at once
            // while the request runs, and the floating menu is closed in either case.
            CreateFolderDialog.SetPositiveButton(GetString(Resource.String.OK), (s, v) =>
            {
                if (string.IsNullOrEmpty(input.Text))
                {
                    ((IDialogInterface)s).Cancel();
                }
                else
                {
                    CreateNewFolderAsync(input.Text);
                    ((IDialogInterface)s).Cancel();
                }
                btnUpload.Close(true);
            });
            CreateFolderDialog.SetNegativeButton(GetString(Resource.String.cancel), (s, w) =>
            {
                ((IDialogInterface)s).Cancel();
                btnUpload.Close(true);
            });

            // The dialog's buttons exist only after Show, so they are styled afterwards. Button1
            // is the positive button and Button2 the negative one, and both share one LayoutParams
            // of 313 x 110 pixels with side margins.
            Dialog dialog_yesno = CreateFolderDialog.Show();
            LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(313, 110);
            layoutParams.SetMargins(14, 0, 14, 0);
            Button btn1 = (Button)dialog_yesno.FindViewById(Android.Resource.Id.Button1);
            btn1.SetPadding(59, 0, 59, 0);
            btn1.Typeface = font;
            btn1.Background = GetDrawable(Resource.Drawable.button_layout_flat);
            btn1.LayoutParameters = layoutParams;
            Button btn = (Button)dialog_yesno.FindViewById(Android.Resource.Id.Button2);
            btn.SetPadding(59, 0, 59, 0);
            btn.Typeface = font;
            btn.Background = GetDrawable(Resource.Drawable.button_layout_flat_primary);
            btn.LayoutParameters = layoutParams;
            btn.SetTextColor(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.cardview_light_background)));
        }

        private void BtnCamera_Click(object sender, EventArgs e)
        {
            fileSelector.OpenCamera();
        }

        private void BtnFile_Click(object sender, EventArgs e)
        {
            fileSelector.OpenFileManager();
        }

        private void BtnGallery_Click(object sender, EventArgs e)
        {
            fileSelector.OpenGallery();
        }
        /// <summary>
        /// Hides the grid behind the spinner, requests the listing for currentFolder, and restores
        /// the grid before inspecting the result, so the spinner is gone on every path that reaches
        /// that point.
        /// </summary>
        public async void InitRequestsAsync()
        {
            try
            {
                Utils.ShowHideViewWithAnimation(rvMain, mainProgress, false);
                // The whole path is escaped as one value, so "Math/Week 1" is sent as
                // "Math%2FWeek%201". At the root it sends an empty folderName.
                string url = $"Api/Teacher/OnlineTrainingFiles/GetFiles?folderName={Uri.EscapeDataString(currentFolder)}";
                var readModel = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.GetData);

                Utils.ShowHideViewWithAnimation(rvMain, mainProgress, true);

                if (readModel.Success)
                {

                    // The body wraps the list in an OperationResult. When the server reports
                    // failure, its message is toasted and the previous adapter stays in place.
                    var response = JsonConvert.DeserializeObject<OperationResult<List<OnlineTrainingFileModel>>>(readModel.Content);
                    if (!response.Success)
                    {
                        Utils.ToastShow(this, response.Message, true);
                        return;
                    }
                    Items = response.Data;
                    InitView();

                }
                else
                {
                    // Online false means the server could not be reached, so a fixed communication
                    // message is shown. Any other failure shows the message returned with the
                    // response.
                    if (!readModel.Online)
                        Utils.ToastShow(this, Resource.String.txt_serverCommunicationProblem, true);
                    else
                        Utils.ToastShow(this, readModel.Message, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Climbs one level per press: "A/B/C" becomes "A/B", "A" becomes "", and only at the root
        /// does the screen close.
        /// </summary>
        public override void OnBackPressed()
        {
            if (System.String.IsNullOrEmpty(currentFolder))
            {
                base.OnBackPressed();
            }
            else
            {
                if (currentFolder.Contains("/"))
                {
                    currentFolder = currentFolder.Substring(0, currentFolder.LastIndexOf("/"));
                }
                else
                {
                    currentFolder = "";
                }
                tvFolder.Text = currentFolder;
                InitRequestsAsync();
            }
        }
        /// <summary>
        /// Relative path with no leading or trailing slash; "" stands for the root.
        /// </summary>
        private string currentFolder = "";
        private void InitView()
        {
            // A new adapter is built on every load and its click events are subscribed again. If
            // Items was never set, the grid shows an empty list.
            var adapter = new OnlineTrainingFilesAdapter(this, Items ?? new List<OnlineTrainingFileModel>());
            adapter.OnClick += Adapter_OnClick;
            adapter.OnDeleteClick += Adapter_OnDeleteClick;

            rvMain.SetAdapter(adapter);
        }

        /// <summary>
        /// Asks for confirmation first. DeleteFileAsync runs only from the delete button's action,
        /// and the cancel action does nothing else.
        /// </summary>
        private void Adapter_OnDeleteClick(OnlineTrainingFileModel file)
        {
            var title = GetString(Resource.String.txt_delete);
            var message = GetString(Resource.String.TxtDeleteQ);
            var action = new InteractiveActionButton
            {
                Action = () =>
                {
                    DeleteFileAsync(file);
                    return true;
                },

                Title = GetString(Resource.String.txt_delete)
            };

            var cancel = new InteractiveActionButton { Action = () => { return true; }, Title = GetString(Resource.String.cancel) };
            Utils.Alert.ShowAlert(this, title, message, InteractiveAlertStyle.Error, cancel, action);

        }

        /// <summary>
        /// Both branches build the same path. Only the endpoint and parameter name differ between
        /// folders and files. For example, currentFolder "A" and file "x.pdf" give "A/x.pdf", which
        /// is sent as "A%2Fx.pdf".
        /// </summary>
        private async void DeleteFileAsync(OnlineTrainingFileModel file)
        {
            Utils.ShowHideViewWithAnimation(rvMain, mainProgress, false);
            string fileName = "";
            if (file.IsFolder)
            {
                fileName = string.IsNullOrEmpty(currentFolder) ? file.Name : currentFolder + "/" + file.Name;

            }
            else
            {
                fileName = string.IsNullOrEmpty(currentFolder) ? file.Name : currentFolder + "/" + file.Name;

            }
            fileName = Uri.EscapeDataString(fileName);
            string url = "";
            if (file.IsFolder)
            {
                url = $"Api/Teacher/OnlineTrainingFiles/DeleteFolder/?folderName={fileName}";
            }
            else
            {
                url = $"Api/Teacher/OnlineTrainingFiles/DeleteFile/?fileName={fileName}";

            }
            var readModel = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
            // Transport failure restores the grid and shows a generic toast. A server-side refusal
            // instead shows its own message in a dialog.
            if (!readModel.Success)
            {
                Utils.ShowHideViewWithAnimation(rvMain, mainProgress, true);
                Utils.ToastShow(this, GetString(Resource.String.txt_serverCommunicationProblem), true);
                return;
            }
            var response = JsonConvert.DeserializeObject<OperationResult>(readModel.Content);

            if (response.Success)
            {
                // On success the grid is not restored here, because the reload in
                // InitRequestsAsync does that after fetching the new listing.
                InitRequestsAsync();
            }
            else
            {
                Utils.ShowHideViewWithAnimation(rvMain, mainProgress, true);
                ShowMultiLineAlert(response.Message);
            }

        }
        /// <summary>
        /// Shows the full server message in a cancelable dialog with a single close button. The
        /// button is looked up and recolored after Show, since it exists only then, and the null
        /// check skips the recoloring if it is missing.
        /// </summary>
        private void ShowMultiLineAlert(string message)
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetMessage(message);
            alert.SetCancelable(true);
            alert.SetNegativeButton(Resource.String.close,
            (o, e) =>
            {
                return;
            });
            Android.App.AlertDialog alertDialog = alert.Create();
            alertDialog.Show();
            Button button2 = alertDialog.FindViewById<Android.Widget.Button>(Android.Resource.Id.Button2);

            if (button2 != null)
            {
                var color = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.color5));
                button2.SetTextColor(color);
            }
            
        }


        /// <summary>
        /// Follows the same flow as DeleteFileAsync: spinner on, escaped path such as "A%2FNew"
        /// sent to CreateFolder, then a reload on success or the grid plus the server message on
        /// refusal.
        /// </summary>
        private async void CreateNewFolderAsync(string folderName)
        {
            Utils.ShowHideViewWithAnimation(rvMain, mainProgress, false);
            string fileName = string.IsNullOrEmpty(currentFolder) ? folderName : currentFolder + "/" + folderName;
            fileName = Uri.EscapeDataString(fileName);
            string url = $"Api/Teacher/OnlineTrainingFiles/CreateFolder/?folderName={fileName}";
            var readModel = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
            if (!readModel.Success)
            {
                Utils.ShowHideViewWithAnimation(rvMain, mainProgress, true);
                Utils.ToastShow(this, GetString(Resource.String.txt_serverCommunicationProblem), true);
                return;
            }
            var response = JsonConvert.DeserializeObject<OperationResult>(readModel.Content);

            if (response.Success)
            {
                InitRequestsAsync();
            }
            else
            {
                Utils.ShowHideViewWithAnimation(rvMain, mainProgress, true);
                ShowMultiLineAlert(response.Message);
            }
        }

        /// <summary>
        /// A folder click extends the path and reloads: "" plus "A" gives "A", then "A" plus "B"
        /// gives "A/B". A file click hands the server URL to any app that can view it, with read
        /// permission granted on the URI.
        /// </summary>
        private void Adapter_OnClick(OnlineTrainingFileModel item)
        {
            if (item.IsFolder)
            {
                if (currentFolder != "")
                {
                    currentFolder += "/";
                }
                currentFolder += item.Name;
                tvFolder.Text = currentFolder;
                InitRequestsAsync();
            }
            else
            {
                Intent browserIntent = new Intent(Intent.ActionView);
                browserIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                browserIntent.SetData(Android.Net.Uri.Parse(item.Url));
                StartActivity(browserIntent);
            }
        }

        /// <summary>
        /// Left empty, so this screen takes no action when switching to offline mode.
        /// </summary>
        public override void GotToOffLineMode()
        {

        }

        /// <summary>
        /// Left empty, so this screen takes no action on the online check.
        /// </summary>
        public override void TestIsOnline()
        {

        }

        /// <summary>
        /// Called for the menu button, whose parent view is the FloatingActionMenu itself. Toggling
        /// opens or closes it with animation.
        /// </summary>
        public void OnClick(View v)
        {
            FloatingActionMenu fab = (FloatingActionMenu)v.Parent;
            fab.Toggle(true);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Cancelled or failed pickers end here, so data is non-null only past this point when
            // the picker supplied it.
            if (resultCode != Android.App.Result.Ok)
                return;

            //File Selector
            Android.Net.Uri selectedImage = null;
            // Codes 101 and 103 take the URI from the result intent. Code 102 uses the URI that
            // fileSelector stored before launching. Any other code leaves selectedImage null and
            // nothing happens.
            if (requestCode == 101 || requestCode == 102)
            {
                if (requestCode == 101)
                {
                    // On SDK 28 and below, the 101 result is read through the picker library's
                    // ObtainResult, and anything other than exactly one selected item is ignored.
                    if ((int)Build.VERSION.SdkInt <= 28)
                    {
                        var model = Welvozo.MatisseLib.Matisse.ObtainResult(data);
                        if (model.Count != 1)
                            return;

                        selectedImage = model[0];
                    } else
                        selectedImage = data.Data;
                }
                else if (requestCode == 102)
                {
                    selectedImage = fileSelector.CameraUri;
                }
            }
            else if (requestCode == 103)
            {
                selectedImage = data.Data;
            }

            if (selectedImage != null)
            {
                // The content URI is resolved to a local file path. An empty result or a missing
                // file shows an error alert, posted through the main-thread handler after 133 ms,
                // and stops the upload.
                string imgUrl = FileManager.GetFilePathFromActivityResultForUpload(this, selectedImage);
                if (string.IsNullOrEmpty(imgUrl))
                {
                    handler.PostDelayed(delegate
                    {
                        Utils.ShowAlert(this, GetString(Resource.String.txt_InvalidFile), Android.SweetAlerts.InteractiveAlertStyle.Error);
                    }, 133);
                    return;
                }
                if (!File.Exists(imgUrl))
                {
                    handler.PostDelayed(delegate
                    {
                        Utils.ShowAlert(this, "Invalid file", Android.SweetAlerts.InteractiveAlertStyle.Error);
                    }, 133);
                    return;
                }

                // The floating menu is closed before the upload starts.
                btnUpload.Close(true);
                Upload(imgUrl);

            }
        }
        /// <summary>
        /// Non-null only while an upload is running. The continuation clears it, and OnDestroy
        /// cancels through it.
        /// </summary>
        UploadProgressEvents uploadProgress = null;
        /// <summary>
        /// Two requests are made. ValidateUpload sends the folder, the file name and the size in
        /// bytes, and its reply supplies the server path. The file is then sent to that path with
        /// progress events. Exceptions thrown before the upload starts are logged.
        /// </summary>
        private async void Upload(string src)
        {
            try
            {
                var fileSize = new FileInfo(src).Length;
                // For example, currentFolder "A" and a 2048-byte "/sdcard/x y.pdf" give
                // folderName=A&fileName=x%20y.pdf&fileSize=2048.
                var url = $"Api/Teacher/OnlineTrainingFiles/ValidateUpload/?folderName={Uri.EscapeDataString(currentFolder)}&fileName={Uri.EscapeDataString(System.IO.Path.GetFileName(src))}&fileSize={fileSize}";

                var readModel = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
                if (!readModel.Success)
                {
                    var message = string.IsNullOrEmpty(readModel.Message) ? GetString(Resource.String.txt_UploadError) : readModel.Message;
                    Utils.ToastShow(this, message, true);
                    return;
                }
                var uploadInfo = JsonConvert.DeserializeObject<UploadInfoModel>(readModel.Content);

                if (!uploadInfo.Success)
                {
                    var message = string.IsNullOrEmpty(uploadInfo.Message) ? GetString(Resource.String.txt_UploadError) : uploadInfo.Message;
                    Utils.ToastShow(this, message, true);
                    return;
                }
                uploadProgress = new UploadProgressEvents(new System.Threading.CancellationTokenSource());
                // Captured by the handler below so that only a change in whole percent reaches the
                // UI. With fileSize 2000, 999 bytes gives 49 and 1001 bytes gives 50, and repeated
                // values return early.
                int oldPercent = 0;
                uploadProgress.ProgressChanged += (s, recivedBytes) =>
                {
                    int percent = 0;
                    try
                    {
                        percent = (int)(((double)recivedBytes / (double)fileSize) * 100);
                        if (oldPercent == percent)
                        {
                            return;
                        }
                        oldPercent = percent;
                    }
                    catch
                    {
                    }
                    try
                    {
                        ((Activity)this)?.RunOnUiThread(() =>
                        {
                            try
                            {
                                horizontalProgress.Post(() =>
                                {
                                    try
                                    {
                                        SetProgressValue(percent);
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

                var uploadModel = new UploadFileApiModel
                {
                    LocalFilePath = src,

                    Progress = uploadProgress,
                    ServerFilePath = uploadInfo.Path,
                };

                // The bar is shown before sending. UploadAsync is not awaited, so Upload returns
                // immediately and the continuation handles completion whether or not the upload
                // succeeded.
                horizontalProgress.Visibility = ViewStates.Visible;
                HttpClientHelper.UploadAsync(this, uploadModel, true).ContinueWith(async task =>
                {
                    var response = await task;
                    try
                    {
                        // Cleared first so that OnDestroy no longer cancels a finished upload.
                        uploadProgress = null;

                        if (response.Success)
                        {
                            var imageResult = JsonConvert.DeserializeObject<bool>(response.Content);

                        }
                        // The continuation is not on the UI thread, so hiding the bar and
                        // reloading the listing are posted to the main handler, here after 110 ms.
                        handler.PostDelayed(delegate
                        {
                            try
                            {
                                horizontalProgress.Visibility = ViewStates.Gone;
                                InitRequestsAsync();
                            }
                            catch
                            {

                            }
                        }, 110);
                    }
                    catch (Exception ex)
                    {
                        ErrorManager.AddLog(ex, "Upload File");
                    }
                }).GetAwaiter();
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, "Upload File");
            }
        }
        /// <summary>
        /// Tries the animated SetProgress(int, bool) and, if that throws, sets Progress directly
        /// without animation.
        /// </summary>
        private void SetProgressValue(int percent)
        {
            try
            {
                horizontalProgress.SetProgress(percent, true);
            }
            catch (Exception)
            {
                horizontalProgress.Progress = percent;
            }
        }


        /// <summary>
        /// The last listing from the server. It is null until the first successful load, and
        /// InitView substitutes an empty list for null.
        /// </summary>
        private List<OnlineTrainingFileModel> Items;


        /// <summary>
        /// For code 411, a non-empty result whose first entry is denied finishes the activity.
        /// Every other outcome is forwarded to the ZXing permission handler and to
        /// ReadExternalStoragePermission. Then any code other than 411 or 410 opens the camera
        /// through fileSelector.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == 411)
            {
                if ((grantResults.Length) != 0 && (grantResults[0] == Android.Content.PM.Permission.Denied))
                {
                    Finish();
                    return;
                }
            }
            //handel PermissionRequest
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            BRIMEVEL.AndroidApp.Teacher.Helpers.ReadExternalStoragePermission.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode != 411 && requestCode != 410)
                fileSelector.OpenCamera();
        }
    }
}
