/*
 * Shows educational files as square tiles in a RecyclerView grid, downloads them into the app's
 * documents folder and opens them once they are stored. Binding first checks db's Tbl_File rows to
 * mark files already saved, then picks each tile's look from the model's Downloaded and
 * Downloading flags. The holder's click handlers, download callbacks and cancel path set those
 * same flags before asking the adapter to rebind. Teacher files without a URL arrive through a web
 * API call as base64 text, while other files stream through WebClient entries kept in Downloads so
 * they can be cancelled. A finished download is recorded by inserting a Tbl_File row, and failed
 * ones go into failedDownloads so auto download skips them until AutoDownload is switched on
 * again.
 */
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Request;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AndroidX.RecyclerView.Widget;
using Environment = System.Environment;
using Application = Android.App.Application;
using Uri = Android.Net.Uri;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    /// <summary>
    /// Keeps one tile per entry in files. The list and its models are the caller's own objects, so
    /// flag and Id changes made here are visible through the caller's list too.
    /// </summary>
    public class FilesAdapter : RecyclerView.Adapter
    {
        private Context context;
        private List<EducationalFileModel> files;
        private LayoutInflater inflater;
        /// <summary>
        /// Side length in pixels of each tile; the holder applies it to both width and height, so
        /// tiles are square.
        /// </summary>
        private int width;
        /// <summary>
        /// Session handed on, serialized as JSON, when a folder tile is opened. ShowFilesInFolder
        /// writes the folder title into this same object first, so the title stays on it
        /// afterwards.
        /// </summary>
        private SessionFileModel selectedSession;
        private bool autoDownload = false;
        /// <summary>
        /// When true, tapping a tile's download icon or a downloaded tile shows a choice sheet that
        /// includes handing the file to another app on the device.
        /// </summary>
        private bool allowOpenInDevice;


        /// <summary>
        /// Covers only WebClient downloads registered in Downloads. Teacher files fetched through
        /// the web API never add an entry, so they don't make this true.
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                return Downloads.Any();
            }
        }

        public bool AutoDownload
        {
            get => autoDownload;
            // Setting true clears the failure set so every undownloaded file gets a new try. The
            // rebind is what starts the downloads, because OnBindViewHolder clicks the download
            // icon of each idle tile it binds; it is skipped when no file is idle and
            // undownloaded. Setting false also rebinds, but binding then starts nothing.
            internal set
            {
                autoDownload = value;
                if (value)
                    failedDownloads.Clear();
                if (files != null && files.Any(x => !x.Downloaded && !x.Downloading))
                {
                    NotifyDataSetChanged();
                }
            }
        }


        /// <summary>
        /// Active WebClient downloads keyed by SessionFileNameId. An entry is added when a transfer
        /// starts and removed in its completion handler, and CancelDownload looks it up by that
        /// same id.
        /// </summary>
        List<WebClientItem> Downloads = new List<WebClientItem>();
        /// <summary>
        /// Files whose last download failed without being cancelled. Binding won't auto download
        /// them; entries leave only when AutoDownload is set to true.
        /// </summary>
        HashSet<EducationalFileModel> failedDownloads = new HashSet<EducationalFileModel>();

        public FilesAdapter(Context context, List<EducationalFileModel> files, int width, SessionFileModel selectedSession, bool allowOpenInDevice)
        {
            this.context = context;
            this.files = files;
            this.width = width;
            this.selectedSession = selectedSession;
            this.allowOpenInDevice = allowOpenInDevice;
            inflater = LayoutInflater.From(context);
        }

        /// <summary>
        /// Shared by every adapter instance. Binding, the open-in-device path and SaveFile all read
        /// or write Tbl_File rows through it.
        /// </summary>
        static DB db = new DB();

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing false keeps the inflated tile unattached, since RecyclerView adds it to the
            // parent itself.
            var itemView = inflater.Inflate(Resource.Layout.file_design_2, parent, false);

            // The holder keeps a reference to this adapter to reach files, the download lists and
            // the settings from its click handlers.
            var son = new FilesViewHolder(this, itemView);

            return son;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var son = holder as FilesViewHolder;

            // Holders are recycled, so the position is stored on the tile at every bind; both
            // click handlers read it back at tap time to find the current model.
            var model = files[position];

            son.ItemView.Tag = position;

            son.tvTitle.Text = model.Title;

            // Only undownloaded models are checked, so a file saved by another screen or an
            // earlier run is recognised here without a new download.
            if (!model.Downloaded)
            {
                // Teacher files are matched by calendar file id and session files by session file
                // name id, so a file lands in this lookup only when that id already has a local
                // row.
                var founded = db.Table<Database.Tbl_File>().
            FirstOrDefault(x => x.IsEducationalCalendarFile == model.IsTeacherFile
            && ((model.IsTeacherFile && x.EducationalCalendarFileId == model.EducationalCalendarFileId)
            || (!model.IsTeacherFile && x.SessionFileNameId == model.SessionFileNameId)));

                // A stored row means the file was saved before: the model is marked downloaded and
                // takes the row's Id, which the media viewer and the open-in-device path rely on.
                if (founded != null)
                {
                    model.Downloaded = true;
                    model.Id = founded.Id;
                }
            }


            SetIcon(son.ivFile, model);

            // Downloaded tiles hide both bars and the download icon and show the file icon at full
            // opacity; the other two states dim it to half.
            if (model.Downloaded)
            {
                son.progress.Alpha = 0;
                son.valueProgress.Alpha = 0;

                son.ivDownload.Visibility = ViewStates.Gone;
                son.ivFile.Alpha = 1f;

            }
            else
            {
                if (model.Downloading)
                {
                    // Teacher files show the plain progress bar, other files the valueProgress bar
                    // that DownloadFileAsync fills with a percentage.
                    if (model.IsTeacherFile)
                    {
                        son.progress.Alpha = 1;
                        son.valueProgress.Alpha = 0;
                    }
                    else
                    {
                        son.progress.Alpha = 0;
                        son.valueProgress.Alpha = 1;
                    }

                    son.ivDownload.Visibility = ViewStates.Visible;
                    son.ivFile.Alpha = .5f;
                    // The close icon marks a running download; tapping it reaches
                    // IvDownload_Click, which sees Downloading and cancels.
                    son.ivDownload.SetImageResource(Resource.Drawable.ic_action_close);
                }
                else
                {
                    // Idle, undownloaded tiles show no bar and the download icon that starts a
                    // transfer.
                    son.progress.Alpha = 0;
                    son.valueProgress.Alpha = 0;
                    son.ivDownload.Visibility = ViewStates.Visible;
                    son.ivFile.Alpha = .5f;
                    son.ivDownload.SetImageResource(Resource.Drawable.download_ic_off);
                }
            }

            // Auto download fires through the same click handler a user would press. That handler
            // skips the choice sheet while autoDownload is set, so no dialog appears for each
            // tile. A file whose download failed is not retried by binding.
            if (!model.Downloaded && !model.Downloading)
            {
                if (autoDownload && !failedDownloads.Contains(model))
                {
                    son.ivDownload.CallOnClick();
                }
            }
        }

        /// <summary>
        /// A BigBlueButton link always gets the video icon. Otherwise a preview URL is loaded
        /// through Glide, and without one the icon comes from FileType; a type not listed in the
        /// switch sets no image here.
        /// </summary>
        private void SetIcon(ImageView ivFile, EducationalFileModel model)
        {
            if (model.IsBigBlueButtonUrl)
            {
                ivFile.SetImageResource(Resource.Drawable.ic_action_video);
            }
            else
            {
                if (string.IsNullOrEmpty(model.MinPicUrl))
                {
                    switch (model.FileType)
                    {
                        case FileManager.FileTypes.Image:
                            ivFile.SetImageResource(Resource.Drawable.ic_image);
                            break;
                        case FileManager.FileTypes.Video:
                            ivFile.SetImageResource(Resource.Drawable.ic_action_video);
                            break;
                        case FileManager.FileTypes.Pdf:
                            ivFile.SetImageResource(Resource.Drawable.ic_action_pdf);
                            break;
                        case FileManager.FileTypes.PowerPoint:
                            ivFile.SetImageResource(Resource.Drawable.ic_action_pptx);
                            break;
                        case FileManager.FileTypes.File:
                            ivFile.SetImageResource(Resource.Drawable.ic_file);
                            break;
                        case FileManager.FileTypes.Audio:
                            ivFile.SetImageResource(Resource.Drawable.ic_action_music);
                            break;
                        case FileManager.FileTypes.Folder:
                            ivFile.SetImageResource(Resource.Drawable.ic_simple_folder);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // لود کردن تصاویر پیش-نمایش با نرم-افزار گلاید
                    RequestOptions r = new RequestOptions();

                    r.SkipMemoryCache(!r.IsMemoryCacheable);
                    // استفاده در حالت تمام حافظه کش مخصوص برنامه
                    r.DiskCacheStrategy_T(Bumptech.Glide.Load.Engine.DiskCacheStrategy.All);
#pragma warning disable CS0618 // نوع یا عضو منسوخ است
                    r.DontAnimate_T();
                    r.DontTransform_T();
#pragma warning restore CS0618 // نوع یا عضو منسوخ است
                    // Glide ties the load to this context and puts the result into the tile's icon
                    // view.
                    Glide.With(context)
                                        .Load(model.MinPicUrl).Apply(r)
                                        .Into(ivFile);

                }
            }
        }

        /// <summary>
        /// Asks every registered WebClient to cancel. Their completion handlers then see Cancelled,
        /// so none of them is added to failedDownloads. An exception ends the loop and is
        /// swallowed.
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

        public override int ItemCount
        {
            get
            {
                // One tile per model, in list order.
                return files.Count;
            }
        }

        /// <summary>
        /// Holds one tile's views and handles its two taps: the download icon starts, cancels or
        /// bypasses a download, and the tile itself opens a stored file.
        /// </summary>
        public class FilesViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal ImageView ivDownload;
            internal ImageView ivFile;
            internal ProgressBar progress;
            internal ProgressBar valueProgress;
            FilesAdapter Adapter;

            public FilesViewHolder(FilesAdapter adapter, View itemView) : base(itemView)
            {
                Adapter = adapter;

                // The resize is posted to the view's queue rather than applied at once; it sets
                // both layout sides to the adapter width so the tile is square.
                itemView.Post(() =>
                {
                    var lp = itemView.LayoutParameters;
                    lp.Width = adapter.width;
                    lp.Height = adapter.width;
                    itemView.LayoutParameters = lp;
                });

                tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tv_titleplan);
                ivDownload = itemView.FindViewById<ImageView>(Resource.Id.ivDownload);
                ivFile = itemView.FindViewById<ImageView>(Resource.Id.ivFile);
                progress = itemView.FindViewById<ProgressBar>(Resource.Id.progress);
                valueProgress = itemView.FindViewById<ProgressBar>(Resource.Id.valueProgress);
                // Handlers are attached once per holder and work out their model from the tile Tag
                // when tapped, so they stay correct after recycling.
                ivDownload.Click += IvDownload_Click;
                itemView.Click += ItemView_Click;
            }

            private void IvDownload_Click(object sender, EventArgs e)
            {
                var index = (int)this.ItemView.Tag;
                var model = Adapter.files[index];

                // A tap while downloading cancels instead of starting a second transfer.
                if (model.Downloading)
                {
                    CancelDownload(model);
                    return;
                }

                Action actInternal = () =>
                {
                    // GetAwaiter only starts the task; nothing waits on it, so StartDownload sets
                    // the tile state and final flags by itself.
                    StartDownload(model).GetAwaiter();
                };

                // Hands the remote Url straight to another app with a MIME type derived from
                // FileType; nothing is downloaded or stored, and the model's flags stay unchanged.
                Action actExternal = () =>
                {
                    try
                    {
                        var type = FileManager.GetMimeType((byte)model.FileType);

                        var intent = new Intent(Intent.ActionView);
                        intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                        intent.SetDataAndType(Uri.Parse(model.Url), type);

                        ItemView.Context.StartActivity(intent);
                    }
                    catch (ActivityNotFoundException)
                    {
                        // No app accepting this URL and MIME type gives a dialog; other errors
                        // show their message in a toast.
                        Utils.ShowAlert(this.ItemView.Context, ItemView.Context.GetString(Resource.String.cantOpenThisFile), Android.SweetAlerts.InteractiveAlertStyle.NoImage);
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        Utils.ToastShow(ItemView.Context, ex.Message, true);
                    }
                    catch (System.Exception ex)
                    {
                        Utils.ToastShow(ItemView.Context, ex.Message, true);
                    }
                };

                // Auto download skips the sheet because OnBindViewHolder fires this handler
                // itself. With open-in-device off the download starts at once.
                if (Adapter.allowOpenInDevice && !Adapter.autoDownload)
                {
                    ShowModalDownloadType(actInternal, actExternal);
                }
                else
                {
                    actInternal.Invoke();
                }
            }

            private void ItemView_Click(object sender, EventArgs e)
            {
                // The tapped view is kept for its Context, which the browser, PDF and alert paths
                // below use.
                var itemView = sender as View;
                var index = (int)this.ItemView.Tag;
                var model = Adapter.files[index];

                // Taps on tiles that aren't downloaded do nothing; the download icon is the way to
                // start a transfer.
                if (!model.Downloaded)
                {
                    return;
                }

                Action actInternal = () =>
                {
                    // Meeting links open in a browser. If the default handler for the URL is
                    // Chrome or Firefox it is started directly with NewTask.
                    if (model.IsBigBlueButtonUrl)
                    {
                        var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(model.Url));
                        var resolveInfo = itemView.Context.PackageManager.ResolveActivity(intent, Android.Content.PM.PackageInfoFlags.AllComponents);
                        var defaultPackageName = resolveInfo?.ActivityInfo?.PackageName;
                        var chromePackageName = "com.android.chrome";
                        var firefoxPackageName = "org.mozilla.firefox";

                        if (!string.IsNullOrEmpty(defaultPackageName) && (defaultPackageName == chromePackageName || defaultPackageName == firefoxPackageName))
                        {
                            intent.AddFlags(ActivityFlags.NewTask);
                            itemView.Context.StartActivity(intent);
                        }
                        else
                        {
                            var errorInLoadIntent = false;
                            var errorInLoadIntent2 = false;

                            // Otherwise Firefox is tried first, then Chrome; each missing browser
                            // shows up as ActivityNotFoundException and sets a flag.
                            intent.SetPackage(firefoxPackageName);
                            try
                            {
                                itemView.Context.StartActivity(intent);
                            }
                            catch (ActivityNotFoundException)
                            {
                                errorInLoadIntent = true;
                            }

                            if (errorInLoadIntent)
                            {
                                try
                                {
                                    intent.SetPackage(chromePackageName);
                                    itemView.Context.StartActivity(intent);
                                }
                                catch (ActivityNotFoundException)
                                {
                                    errorInLoadIntent2 = true;
                                }
                            }

                            if (errorInLoadIntent2 && errorInLoadIntent)
                            {
                                // Only when both named browsers are missing is the package
                                // cleared, letting the system pick any app that handles the URL.
                                intent.SetPackage((string)null);
                                itemView.Context.StartActivity(intent);
                            }
                        }
                    }
                    else
                    {
                        if (model.FileType == FileManager.FileTypes.Audio || model.FileType == FileManager.FileTypes.Image || model.FileType == FileManager.FileTypes.Video)
                        {
                            // The viewer gets the Ids of every downloaded image, video and audio
                            // file in list order. With tiles image Id 4 downloaded, pdf, video Id
                            // 9 downloaded and audio not downloaded, ids becomes [4, 9] and
                            // SELECTED_ID is the tapped model's Id.
                            var source = Adapter.files.Where(x => x.Downloaded).ToList();
                            source = source.Where(x => x.FileType == FileManager.FileTypes.Image || x.FileType == FileManager.FileTypes.Video || x.FileType == FileManager.FileTypes.Audio).ToList();

                            var ids = new long[source.Count];

                            for (int i = 0; i < source.Count; i++)
                            {
                                ids[i] = source[i].Id;
                            }

                            var intent = new Intent(Adapter.context, typeof(ShowMediaActivity));
                            intent.PutExtra(ShowMediaActivity.SELECTED_ID, model.Id);
                            intent.PutExtra(ShowMediaActivity.IDS, ids);
                            Adapter.context.StartActivity(intent);
                        }
                        else if (model.FileType == FileManager.FileTypes.Folder)
                        {
                            ShowFilesInFolder(model);
                        }
                        else if (model.FileType == FileManager.FileTypes.Pdf)
                        {
                            // When permission is still needed it is requested and nothing opens on
                            // this tap; the user taps again after granting it.
                            if (ReadExternalStoragePermission.NeedsPermissionRequest(this.ItemView.Context, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE))
                            {
                                ReadExternalStoragePermission.RequestPermissionsAsync(this.ItemView.Context, ReadExternalStoragePermission.REQUEST_WRITE_EXTERNAL_STORAGE);
                            }
                            else
                            {
                                // Stored files live under MyDocuments, named teacher_ plus
                                // EducationalCalendarFileId for teacher files and plain
                                // SessionFileNameId otherwise, matching the paths the download
                                // methods write.
                                string f1 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));

                                string f2;
                                if (model.IsTeacherFile)
                                {
                                    f2 = Path.Combine(f1, "teacher_" + model.EducationalCalendarFileId.ToString());
                                }
                                else
                                {
                                    f2 = Path.Combine(f1, model.SessionFileNameId.ToString());
                                }
                                // The PDF viewer receives a copy placed in the app's external
                                // Documents/tmp folder, created on first use, not the stored file
                                // itself.
                                string path = Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDocuments).Path.ToString() + "/tmp";
                                if (!Directory.Exists(path))
                                {
                                    Directory.CreateDirectory(path);
                                }
                                // Path.GetFileName keeps only the last segment of the title, so a
                                // title of notes/ch1 becomes ch1.pdf; a null or empty title falls
                                // back to handout.pdf.
                                var title = "handout";
                                var titleName = Path.GetFileName(model.Title ?? string.Empty);
                                if (!string.IsNullOrEmpty(titleName))
                                {
                                    title = titleName;
                                }
                                string path1 = path + "/" + title + ".pdf";
                                // Overwrite is on, so two files with the same title reuse one tmp
                                // name and the later copy replaces the earlier one.
                                File.Copy(f2, path1, true);
                                var file = new Java.IO.File(path1);
                                try
                                {
                                    var intent = new Intent(Intent.ActionView);


                                    // GrantReadUriPermission lets the receiving viewer read the
                                    // content URI that FileProvider issues for the copy.
                                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.GrantReadUriPermission);
                                    // The authority is the package name plus .provider, the same
                                    // authority the open-in-device path uses.
                                    var applicationId = itemView.Context.PackageName + ".provider";
                                    Android.Net.Uri uri = AndroidX.Core.Content.FileProvider.GetUriForFile(itemView.Context, applicationId, file);

                                    intent.SetDataAndType(uri, "application/pdf");
                                    itemView.Context.StartActivity(intent);
                                }
                                catch (ActivityNotFoundException)
                                {
                                    Utils.ShowAlert(itemView.Context, itemView.Context.GetString(Resource.String.cantOpenThisFile), Android.SweetAlerts.InteractiveAlertStyle.NoImage);
                                }
                            }
                        }
                        else
                        {
                            // Downloaded types with no in-app viewer, such as PowerPoint or
                            // generic files, only show an alert.
                            Utils.ShowAlert(itemView.Context, itemView.Context.GetString(Resource.String.thisTypeFileIsNotSupported), Android.SweetAlerts.InteractiveAlertStyle.NoImage);
                        }
                    }
                };


                // Opens the stored file in another app. The path comes from the Tbl_File row found
                // by the model's Id, not from the model, and when no row or no file exists nothing
                // happens and no message is shown.
                Action actExternal = () =>
                {
                    try
                    {
                        var p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));

                        string f;

                        var founded = db.Table<Database.Tbl_File>().FirstOrDefault(x => x.Id == model.Id);
                        if (founded != null)
                        {
                            if (founded.IsEducationalCalendarFile)
                            {
                                f = Path.Combine(p, "teacher_" + founded.EducationalCalendarFileId.ToString());
                            }
                            else
                            {
                                f = Path.Combine(p, founded.SessionFileNameId.ToString());
                            }
                            if (File.Exists(f))
                            {
                                f = FileManager.GetFilePathFromActivityResultForUpload(base.ItemView.Context, Uri.Parse(f));

                                Android.Net.Uri uri;

                                if (!string.IsNullOrEmpty(f) && f.StartsWith("content://"))
                                {
                                    uri = Android.Net.Uri.Parse(f);
                                }
                                else
                                {
                                    var file = new Java.IO.File(f);
                                    uri = AndroidX.Core.Content.FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", file);
                                }

                                // The MIME type comes from the stored row's FileType byte, the
                                // same value SaveFile wrote.
                                string mimeType = FileManager.GetMimeType(founded.FileType);

                                var intent = new Intent(Intent.ActionView);
                                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                                intent.SetDataAndType(uri, mimeType);
                                base.ItemView.Context.StartActivity(intent);
                            }
                        }
                    }
                    catch (ActivityNotFoundException)
                    {
                        Utils.ShowAlert(base.ItemView.Context, base.ItemView.Context.GetString(Resource.String.cantOpenThisFile), Android.SweetAlerts.InteractiveAlertStyle.NoImage);
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        Utils.ToastShow(base.ItemView.Context, ex.Message, true);
                    }
                    catch (System.Exception ex)
                    {
                        Utils.ToastShow(base.ItemView.Context, ex.Message, true);
                    }
                };

                // Folders open straight away, skipping the sheet. BigBlueButton links always use
                // the in-app path, since the sheet is only for device files.
                if (model.FileType == FileManager.FileTypes.Folder)
                {
                    ShowFilesInFolder(model);
                }
                else if (Adapter.allowOpenInDevice && !model.IsBigBlueButtonUrl)
                {
                    ShowModalOpenType(actInternal, actExternal);
                }
                else
                {
                    actInternal.Invoke();
                }
            }

            /// <summary>
            /// Offers opening inside the app or in another app. The context is cast with as, so a
            /// context that isn't an Activity reaches the dialog as null.
            /// </summary>
            private void ShowModalOpenType(Action actInternal, Action actExternal)
            {
                var so = new MyBottomSheetDialog(this.ItemView.Context as Android.App.Activity);
                var buttons = new List<MyBottomSheetActionButton>() {
                        new MyBottomSheetActionButton (){
                            Title = ItemView.Context.GetString(Resource.String.openInApp) ,
                            IconResourceID = Android.Resource.Drawable.IcMenuSearch ,
                            Action = new Func<bool>(()=>
                            {
                                actInternal.Invoke();
                                return true;
                            })
                            },
                        new MyBottomSheetActionButton (){
                            Title =ItemView.Context.GetString(Resource.String.openInDevice),
                            IconResourceID = Android.Resource.Drawable.IcMediaPlay,
                            Action =new Func<bool>(()=>
                            {
                                actExternal.Invoke();
                                return true;
                            })
                            }};

                so.Show(ItemView.Context.GetString(Resource.String.chooseOpeningType), buttons);
            }

            /// <summary>
            /// Same sheet shape as ShowModalOpenType, but the first choice downloads and the second
            /// opens the remote URL without storing it.
            /// </summary>
            private void ShowModalDownloadType(Action actDownload, Action actOpen)
            {
                var so = new MyBottomSheetDialog(this.ItemView.Context as Android.App.Activity);
                var buttons = new List<MyBottomSheetActionButton>() {
                        new MyBottomSheetActionButton (){
                            Title = ItemView.Context.GetString( Resource.String.download) ,
                            IconResourceID = Android.Resource.Drawable.ArrowDownFloat ,
                            Action = new Func<bool>(()=>
                            {
                                actDownload.Invoke();
                                return true;
                            })
                            },
                        new MyBottomSheetActionButton (){
                            Title =ItemView.Context.GetString(Resource.String.openInDevice),
                            IconResourceID = Android.Resource.Drawable.IcMediaPlay,
                            Action =new Func<bool>(()=>
                            {
                                actOpen.Invoke();
                                return true;
                            })
                            }};

                so.Show(ItemView.Context.GetString(Resource.String.chooseOpeningType), buttons);
            }

            /// <summary>
            /// Writes the folder title onto the adapter's session object, then sends that session
            /// as JSON together with the open-in-device setting to a new ManageFilesActivity.
            /// </summary>
            private void ShowFilesInFolder(EducationalFileModel model)
            {
                Adapter.selectedSession.FolderTitle = model.Title;
                var json = JsonConvert.SerializeObject(Adapter.selectedSession);

                var intent = new Intent(Adapter.context, typeof(ManageFilesActivity));
                intent.PutExtra(ManageFilesActivity.ALLOW_OPEN_IN_DEVICE, Adapter.allowOpenInDevice);
                intent.PutExtra(ManageFilesActivity.SELECTED_SESSION, json);
                Adapter.context.StartActivity(intent);
            }

            /// <summary>
            /// Updates the tile before any network work, so it shows the close icon and a bar at
            /// once without waiting for a rebind.
            /// </summary>
            async Task StartDownload(EducationalFileModel model)
            {
                model.Downloading = true;
                model.Downloaded = false;
                // Teacher files without a URL have no known size, so they get the plain bar; every
                // other download fills valueProgress with a percentage.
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
                ivFile.Alpha = .5f;
                ivDownload.SetImageResource(Resource.Drawable.ic_action_close);

                if (model.IsTeacherFile && string.IsNullOrEmpty(model.Url))
                {
                    var result = await DownloadTeacherFileAsync(model);
                    // A failure is recorded only while Downloading is still true. CancelDownload
                    // clears that flag, so a cancelled teacher download isn't stored as failed and
                    // stays eligible for auto download.
                    if (!result && model.Downloading)
                        Adapter.failedDownloads.Add(model);

                    model.Downloading = false;
                    model.Downloaded = result;

                    // Rebinding the model's position redraws the tile from the flags just set,
                    // whichever holder now shows it.
                    Adapter.NotifyItemChanged(Adapter.files.IndexOf(model));
                }
                else
                {
                    // This returns once the transfer is queued; the WebClient completion handler
                    // sets the final flags and the failure entry.
                    DownloadFileAsync(model);
                }
            }

            /// <summary>
            /// Returns true only when the API call succeeds, the body decodes to a non-empty base64
            /// string, the bytes are written and SaveFile inserts the row. Every other outcome,
            /// including an exception, returns false.
            /// </summary>
            async Task<bool> DownloadTeacherFileAsync(EducationalFileModel model)
            {
                string url = $"Api/Teacher/DownloadTeacherFile/?EducationalCalendarFileId={model.EducationalCalendarFileId}";
                var result = await HttpClientHelper.RequestWebApiAsync(Adapter.context, url, RequestTypes.GetData);
                if (result.Success)
                {
                    try
                    {
                        var json = result.Content;
                        // The response body is a JSON string literal, so it is deserialized to a
                        // string before the base64 decode.
                        var content = JsonConvert.DeserializeObject<string>(json);
                        if (!string.IsNullOrEmpty(content))
                        {
                            byte[] data = null;
                            try
                            {
                                // Invalid base64 leaves data null, which falls through to a false
                                // result.
                                data = Convert.FromBase64String(content);
                            }
                            catch { }

                            // Checking Downloading here means a cancel during the API call
                            // prevents writing the file and the row, even if the bytes arrived.
                            if (data != null && model.Downloading)
                            {
                                var p1 = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                                var p2 = Path.Combine(p1, "teacher_" + model.EducationalCalendarFileId.ToString());
                                // The file is written to teacher_ plus EducationalCalendarFileId,
                                // overwriting any earlier copy, which is where the PDF and
                                // open-in-device paths look for it.
                                File.WriteAllBytes(p2, data);

                                bool result1 = SaveFile(model);
                                return result1;
                            }
                        }
                        return false;
                    }
                    catch { return false; }
                }
                return false;

            }

            /// <summary>
            /// Starts a WebClient transfer of model.Url into MyDocuments. Progress, completion and
            /// cancel all go through handlers and the Downloads entry added here.
            /// </summary>
            private void DownloadFileAsync(EducationalFileModel model)
            {
                try
                {
                    var p1 = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    string p2;
                    // The file name depends on SessionFileNameId being positive, not on
                    // IsTeacherFile: a positive id gives the plain id, otherwise teacher_ plus
                    // EducationalCalendarFileId is used.
                    if (model.SessionFileNameId > 0)
                    {
                        p2 = Path.Combine(p1, model.SessionFileNameId.ToString());
                    }
                    else
                    {
                        p2 = Path.Combine(p1, "teacher_" + model.EducationalCalendarFileId);
                    }
                    using (var wc = new WebClient())
                    {
                        wc.DownloadProgressChanged += (s, e) =>
                        {
                            // Progress events are posted to the bar's own thread before touching
                            // the view.
                            valueProgress.Post(() =>
                            {
                                try
                                {
                                    // The percentage is bytes received divided by the size stored
                                    // in the bar's Tag: 512000 of 2048000 bytes gives 25. Any
                                    // failure in this conversion is swallowed and the bar keeps
                                    // its last value.
                                    valueProgress.Progress = (int)(((double)(e.BytesReceived / (double)valueProgress.Tag)) * 100);
                                }
                                catch { }
                            });
                        };

                        wc.DownloadFileCompleted += (s, e) =>
                        {
                            bool result = false;
                            // Only an error-free, uncancelled transfer is saved as a Tbl_File row;
                            // a cancel leaves result false but is not recorded as a failure.
                            if (e.Error == null && !e.Cancelled)
                            {
                                result = SaveFile(model);
                            }
                            if (!result && !e.Cancelled)
                                Adapter.failedDownloads.Add(model);

                            model.Downloading = false;
                            model.Downloaded = result;
                            Adapter.NotifyItemChanged(Adapter.files.IndexOf(model));

                            try
                            {
                                // The entry is found by SessionFileNameId, the same key used when
                                // it was added, and removed so IsDownloading can become false.
                                var item = Adapter.Downloads.FirstOrDefault(x => x.SessionFileNameId == model.SessionFileNameId);
                                if (item != null)
                                {
                                    Adapter.Downloads.Remove(item);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        };

                        // Any old file at the target path is deleted before the new transfer
                        // writes there.
                        if (File.Exists(p2))
                        {
                            File.Delete(p2);
                        }

                        // The expected size rides on the bar's Tag so the progress handler can
                        // turn bytes received into a percentage.
                        valueProgress.Tag = model.FileSize;
                        wc.DownloadFileAsync(new System.Uri(model.Url), p2);

                        // Registering the client lets CancelDownload and CancelDownloads stop it
                        // later and makes IsDownloading true until completion.
                        Adapter.Downloads.Add(new WebClientItem()
                        {
                            Download = wc,
                            SessionFileNameId = model.SessionFileNameId
                        });
                    }
                }
                catch (System.Exception)
                {
                }
            }

            /// <summary>
            /// Records a stored file by inserting a Tbl_File row with both ids, the teacher flag
            /// and the file type as a byte. The row's Id is copied onto the model for the viewers;
            /// any exception gives false.
            /// </summary>
            private bool SaveFile(EducationalFileModel model)
            {
                try
                {
                    var un = new Database.Tbl_File()
                    {
                        EducationalCalendarFileId = model.EducationalCalendarFileId,
                        SessionFileNameId = model.SessionFileNameId,
                        IsEducationalCalendarFile = model.IsTeacherFile,
                        FileType = (byte)model.FileType
                    };

                    db.Insert(un);

                    model.Id = un.Id;

                    return true;
                }
                catch { }

                return false;
            }

            /// <summary>
            /// Cancels the WebClient registered under the model's SessionFileNameId. Teacher API
            /// downloads have no entry, so for them only the cleared Downloading flag stops the
            /// work, checked before the file is written.
            /// </summary>
            private void CancelDownload(EducationalFileModel model)
            {
                try
                {
                    var item = Adapter.Downloads.FirstOrDefault(x => x.SessionFileNameId == model.SessionFileNameId);
                    if (item != null)
                    {
                        item.Download.CancelAsync();
                    }
                }
                catch { }

                // The tile is reset directly to the idle look without a rebind: bars hidden,
                // progress at zero and the download icon back.
                model.Downloading = false;
                model.Downloaded = false;
                valueProgress.Progress = 0;
                progress.Alpha = 0;
                valueProgress.Alpha = 0;
                ivDownload.Visibility = ViewStates.Visible;
                ivFile.Alpha = .5f;
                ivDownload.SetImageResource(Resource.Drawable.download_ic_off);
            }
        }
    }
}
