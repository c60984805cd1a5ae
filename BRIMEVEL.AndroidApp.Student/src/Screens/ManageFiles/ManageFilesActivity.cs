/*
 * Shows the files of one class session, or of one folder inside it, as a grid in which each file
 * can be downloaded or opened. OnCreate reads the session from the intent, builds the toolbar
 * title, and starts exactly one of three loaders: the online-training files, the session's files
 * plus its calendar files, or one folder's files. A loader that succeeds fills the shared files
 * list and then calls InitViews. InitViews marks the files that already have a row in the local
 * Tbl_File table and hands the list to a new FilesAdapter. Once that adapter exists, the
 * auto-download switch and the back button both act on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using Newtonsoft.Json;
using SQLite;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Screens.ManageFiles
{
    /// <summary>
    /// Exported = false keeps other apps from starting this screen, so it is opened from within
    /// this app with the two intent extras declared below.
    /// </summary>
    [Android.App.Activity(Theme = "@style/AppTheme.NoActionBar",
                       Exported = false)]
    public class ManageFilesActivity : BaseActivity
    {
        #region Variables

        /// <summary>
        /// Filled by whichever loader runs and null until then. InitViews iterates it, so each
        /// loader puts an empty list in place of missing server data.
        /// </summary>
        List<EducationalFileModel> files;

        private ProgressBar progressBar;

        /// <summary>
        /// Intent extra key. Its value must be a SessionFileModel serialized to JSON, because
        /// OnCreate deserializes it and reads its members at once.
        /// </summary>
        public static String SELECTED_SESSION = "BRIMEVEL.AndroidApp.Student.Screens.ManageFiles.SELECTED_SESSION";
        /// <summary>
        /// Intent extra key for a boolean that is only passed through to FilesAdapter. When the
        /// extra is absent, it reads as false.
        /// </summary>
        public static String ALLOW_OPEN_IN_DEVICE = "BRIMEVEL.AndroidApp.Student.Screens.ManageFiles.ALLOW_OPEN_IN_DEVICE";
        /// <summary>
        /// Decoded once in OnCreate, then used for the title, for every request's query string and
        /// for the adapter.
        /// </summary>
        SessionFileModel SelectedSession;
        private bool allowOpenInDevice;

        private ViewGroup mainForm;
        /// <summary>
        /// Null until InitViews runs, so the switch handler and OnBackPressed reach it through
        /// null-conditional access.
        /// </summary>
        private RecyclerView rvFiles;

        /// <summary>
        /// One database instance per activity. It creates Tbl_File and later reads every stored
        /// file row in InitViews.
        /// </summary>
        Database.DB db = new Database.DB();

        AndroidX.AppCompat.Widget.SwitchCompat switchAutoDownload;

        #endregion

        /// <summary>
        /// base.OnCreate receives a new bundle carrying ACTIVITY_TITLE instead of
        /// savedInstanceState. For that reason, each branch puts its title into the bundle before
        /// making the base call.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_manage_files);

            var bundle = new Bundle();

            InitWidget();

            //ایجاد جدول فایل ها
            try
            {
                // Makes sure the local file table exists before InitViews queries it. Any error
                // here is swallowed, so a problem would only show up at that later query.
                db.CreateTable<Database.Tbl_File>();
            }
            catch
            {
                //ignore errors
            }

            // Only this JSON extra is read and savedInstanceState is ignored, so a recreated
            // activity rebuilds everything from the intent and reloads from the server.
            SelectedSession = JsonConvert.DeserializeObject<SessionFileModel>(Intent.GetStringExtra(SELECTED_SESSION));

            allowOpenInDevice = Intent.GetBooleanExtra(ALLOW_OPEN_IN_DEVICE, false);

            string title = SelectedSession.ClassTitle;

            // For example, ClassTitle "Math", ClassId 12 and SessionNumberText "Session 3" give
            // "Math - 12/Session 3". With ClassId 0, the " - 12" part is left out.
            if (SelectedSession.ClassId > 0)
                title += " - " + SelectedSession.ClassId.ToString();

            // An empty FolderTitle means the whole session is shown. Otherwise the screen shows
            // one folder, and its title is only the folder name.
            if (String.IsNullOrEmpty(SelectedSession.FolderTitle))
            {
                // The teacher check comes first, so an item flagged both as a teacher item and as
                // online training gets the teacher's name in its title. It still loads through the
                // online-training branch below.
                if(SelectedSession.IsTeacherFileItem)//Teacher File
                    bundle.PutString(ACTIVITY_TITLE, title + "/" + SelectedSession.Teacher.FullName);
                else if(SelectedSession.IsOnlineTrainingFileItem)//جلسات آ نلاین
                    bundle.PutString(ACTIVITY_TITLE, title + "/" + GetString(Resource.String.online_session)); 
                else
                    bundle.PutString(ACTIVITY_TITLE, title + "/" + SelectedSession.SessionNumberText);

                base.OnCreate(bundle);

                // The loaders return Tasks that are not awaited. OnCreate therefore returns at
                // once, and the grid is built when the response arrives.
                if(SelectedSession.IsOnlineTrainingFileItem)
                {
                    //فایل های آ نلاین
                    //بدست آوردن لیست فایل های آنلاین تدریس
                    GetOnlineTrainingFilesAsync();
                }
                else
                {
                    //بدست آوردن لیست فایل های فیزیکی
                    InitRequestsAsync();
                }
            }
            else //فولدرهای درون یک جلسه
            {
                bundle.PutString(ACTIVITY_TITLE, SelectedSession.FolderTitle);

                base.OnCreate(bundle);

                //بدست آوردن لیست فایل های یک فولدر
                InitRequestsFileOfFolderAsync();
            }
        }

        #region InitWidget

        /// <summary>
        /// Runs right after SetContentView, so it only uses views from that layout.
        /// </summary>
        private void InitWidget()
        {
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarLoading);
            mainForm = FindViewById<ViewGroup>(Resource.Id.main);

            switchAutoDownload = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.switch_auto_download);
            // The setting is stored as an integer string. The default "0" gives false and any
            // other integer gives true; a stored value that is not a number makes Int32.Parse
            // throw.
            switchAutoDownload.Checked = Convert.ToBoolean(Int32.Parse(Helpers.Settings.GetValue(SettingsKeys.AutoDownloadFiles, "0")));
            // The handler is attached after the saved value is loaded, so loading does not write
            // the value straight back.
            switchAutoDownload.CheckedChange += SwitchAutoDownload_CheckedChange;
        }

        /// <summary>
        /// Saves "1" or "0". If the grid already exists, it also pushes the new value into the live
        /// adapter without a reload. Before InitViews, rvFiles is null and only the setting is
        /// saved; InitViews reads the switch itself later.
        /// </summary>
        private void SwitchAutoDownload_CheckedChange(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            string value = "0";
            if (switchAutoDownload.Checked)
                value = "1";

            Helpers.Settings.SetValue(SettingsKeys.AutoDownloadFiles, value);
            if (rvFiles?.GetAdapter() is FilesAdapter adapter)
                adapter.AutoDownload = switchAutoDownload.Checked;
        }

        #endregion

        #region InitRequestsFileOfFolderAsync

        /// <summary>
        /// Loads the files of one folder, identified by session, class and folder tag. If the
        /// request fails, it shows a connection alert when offline and the transport message
        /// otherwise. If the server reports a failure, it shows the server's message or a default
        /// one. In both failure cases no grid is built.
        /// </summary>
        private async Task InitRequestsFileOfFolderAsync()
        {
            //فایل های فولدر
            var result = await HttpClientHelper.RequestWebApiAsync(this,
                                                                   $"Api/Student/FileManager/GetFilesFolder?" +
                                                                       $"sessionId={SelectedSession.SessionId}&" +
                                                                       $"classId={SelectedSession.ClassId}&" +
                                                                       $"folderTag={SelectedSession.FolderTag}",
                                                                   RequestTypes.GetData,
                                                                   showLoading: true);
            if (result.Success)
            {
                OperationResult<List<EducationalFileModel>> getFilesFolderModel = JsonConvert.DeserializeObject<OperationResult<List<EducationalFileModel>>>(result.Content);

                if (!getFilesFolderModel.Success)
                {
                    if (String.IsNullOrEmpty(getFilesFolderModel.Message))
                        getFilesFolderModel.Message = GetString(Resource.String.msg_error_in_process_data);

                    Utils.ShowAlert(this, getFilesFolderModel.Message, InteractiveAlertStyle.Error, null);

                    return;
                }

                // Null Data becomes an empty list, so InitViews can always iterate it.
                files = getFilesFolderModel.Data ?? new List<EducationalFileModel>();

                InitViews();
            }
            else if (!result.Online)
                Utils.ShowAlert(this, Resource.String.msg_connection_failed, InteractiveAlertStyle.Error, null);
            else
                Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);
        }

        #endregion

        #region GetOnlineTrainingFilesAsync

        /// <summary>
        /// Loads the online-training files of the session. Unlike the other loaders, it resets
        /// files before checking the server's Success flag. As a result, a server-side failure
        /// shows an alert and still builds an empty grid.
        /// </summary>
        private async Task GetOnlineTrainingFilesAsync()
        {
            //لیست آیتم های بدست آمده از سرور
            var result = await HttpClientHelper.RequestWebApiAsync(this,
                                                                   $"Api/Student/OnlineTraining/GetOnlineFiles?" +
                                                                   $"sessionId={SelectedSession.SessionId}",
                                                                   RequestTypes.GetData,
                                                                   showLoading: true);
            if (result.Success)
            {
                OperationResult<List<EducationalFileModel>> _files = JsonConvert.DeserializeObject<OperationResult<List<EducationalFileModel>>>(result.Content);
                files = new List<EducationalFileModel>();

                if (!_files.Success)
                {
                    if (String.IsNullOrEmpty(_files.Message))
                        _files.Message = GetString(Resource.String.msg_error_in_process_data);

                    Utils.ShowAlert(this, _files.Message, InteractiveAlertStyle.Error, null);
                }
                else if(_files.Data != null && _files.Data.Any())
                {
                    //قبول کردن همه آیتم های مورد دسترس
                    _files.Data.ForEach(x =>
                    {
                        // IsBigBlueButtonUrl makes InitViews skip these items when it matches
                        // stored rows, so Downloaded has to be set here instead of there.
                        x.IsBigBlueButtonUrl = true;
                        x.Downloaded = true;
                    });

                    files.AddRange(_files.Data);
                }


                InitViews();
            }
            else if (!result.Online)
                Utils.ShowAlert(this, Resource.String.msg_connection_failed, InteractiveAlertStyle.Error, null);
            else
                Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);
        }

        #endregion

        #region InitRequestsAsync

        /// <summary>
        /// Loads the session's regular files, then its calendar files, and shows both in one grid
        /// with the regular files first and the calendar files appended. If the first request
        /// fails, the method ends with an alert and builds no grid. If the second one fails, it
        /// only shows an alert and still builds the grid from the first list.
        /// </summary>
        private async Task InitRequestsAsync()
        {
            //لیست آیتم های بدست آمده از سرور
            var result = await HttpClientHelper.RequestWebApiAsync(this,
                                                                   $"Api/Student/FileManager/GetMobileFiles?sessionId={SelectedSession.SessionId}",
                                                                   RequestTypes.GetData,
                                                                   showLoading: true);
            if (result.Success)
            {
                OperationResult<List<EducationalFileModel>> _files = JsonConvert.DeserializeObject<OperationResult<List<EducationalFileModel>>>(result.Content);

                if (!_files.Success)
                {
                    if (String.IsNullOrEmpty(_files.Message))
                        _files.Message = GetString(Resource.String.msg_error_in_process_data);

                    Utils.ShowAlert(this, _files.Message, InteractiveAlertStyle.Error, null);

                    return;
                }

                // Data may be null at this point. The checks further down replace it with an empty
                // list before it is used.
                files = _files.Data;

                //بدست آوردن لیست فایل های خاص تدریس (فایل های تقویم)
                result = await HttpClientHelper.RequestWebApiAsync(this,
                                                                       $"api/Student/EducationalCalendar/GetEducationalFilesBySessionAsync?sessionId={SelectedSession.SessionId}",
                                                                       RequestTypes.GetData,
                                                                       showLoading: true);

                if (result.Success)
                {
                    OperationResult<List<EducationalFileModel>> _EducationalFiles = JsonConvert.DeserializeObject<OperationResult<List<EducationalFileModel>>>(result.Content);

                    if (!_EducationalFiles.Success)
                    {
                        if (String.IsNullOrEmpty(_EducationalFiles.Message))
                            _EducationalFiles.Message = GetString(Resource.String.msg_error_in_process_data);

                        Utils.ShowAlert(this, _EducationalFiles.Message, InteractiveAlertStyle.Error, null);
                    }
                    else if (_EducationalFiles.Data != null && _EducationalFiles.Data.Any())
                    {
                        if (files == null)
                            files = new List<EducationalFileModel>();

                        //فایل های تقویم از سرور دانلود نمیشوند و بصورت لینک نمایش داده میشوند
                        _EducationalFiles.Data.ForEach(x =>
                        {
                            x.IsBigBlueButtonUrl = true;
                            x.Downloaded = true;
                        });

                        //نتایج بدست آمده را به لیست فایل ها اضافه میکنیم
                        files.AddRange(_EducationalFiles.Data);
                    }
                }
                else if (!result.Online)
                    Utils.ShowAlert(this, Resource.String.msg_connection_failed, InteractiveAlertStyle.Error, null);
                else
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);

                // Reached whatever the outcome of the calendar request, so the grid shows the
                // first request's files even when the second request failed.
                if (files == null)
                    files = new List<EducationalFileModel>();

                InitViews();
            }
            else if (!result.Online)
                Utils.ShowAlert(this, Resource.String.msg_connection_failed, InteractiveAlertStyle.Error, null);
            else
                Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);
        }

        #endregion

        #region InitViews

        /// <summary>
        /// Builds the grid from files. It chooses the column count, sizes the cells, flags files
        /// that already have a local row, then attaches a new FilesAdapter.
        /// </summary>
        private void InitViews()
        {
            rvFiles = FindViewById<RecyclerView>(Resource.Id.rvMain);

            int screenWidth = Utils.getScreenWidth(this);

            int numColumns = 0;
            if (Resources.GetBoolean(Resource.Boolean.isTablet))
                numColumns = 8;
            else
                numColumns = 4;

            // The cell width uses integer division minus a margin of 4. For example, a screen
            // width of 1080 with 4 columns gives 1080 / 4 = 270, then 266. A tablet uses 8
            // columns.
            int width = screenWidth / numColumns;
            width -= 4;

            rvFiles.SetLayoutManager(new GridLayoutManager(this, numColumns));
            rvFiles.HasFixedSize = true;

            // set direction
            rvFiles.LayoutDirection = Android.Views.LayoutDirection.Locale;

            {
                //بدست آوردن همه فایل های دانلود شده قبلی
                var selectedFiles = db.Table<Database.Tbl_File>().Select(x => new { x.Id, x.IsEducationalCalendarFile, x.EducationalCalendarFileId, x.SessionFileNameId }).ToList();

                // All stored rows are read in one query before the loop. Link items are left out
                // of the loop because the loaders have already marked them as downloaded.
                foreach (var file in files.Where(x => !x.IsBigBlueButtonUrl))
                {
                    // && binds tighter than ||, so a row matches in one of two cases. Either the
                    // file is a teacher file and the row is a calendar-file row with the same
                    // EducationalCalendarFileId, or the file is not a teacher file and the row has
                    // the same SessionFileNameId. The first matching row wins.
                    var _file = selectedFiles.Where(x => (x.IsEducationalCalendarFile == file.IsTeacherFile && file.IsTeacherFile && x.EducationalCalendarFileId == file.EducationalCalendarFileId ||
                                                                    !file.IsTeacherFile && x.SessionFileNameId == file.SessionFileNameId)).Select(x => new { x.EducationalCalendarFileId, x.IsEducationalCalendarFile, x.Id })
                                            .FirstOrDefault();

                    if (_file != null)
                    {
                        file.Downloaded = true;

                        // The item's Id from the server is replaced by the stored row's Id.
                        file.Id = _file.Id;
                    }

                    // Folders are always flagged as downloaded, whether or not a stored row
                    // matched.
                    if(file.FileType == FileManager.FileTypes.Folder)
                    {
                        file.Downloaded = true;
                    }
                }
            }

            FilesAdapter adapter = new FilesAdapter(this, files, width, SelectedSession, allowOpenInDevice);
            // Seeded from the switch. Later changes reach the adapter through
            // SwitchAutoDownload_CheckedChange.
            adapter.AutoDownload = switchAutoDownload.Checked;

            rvFiles.SetAdapter(adapter);

            // Passes the main form and the progress bar to the shared show/hide helper with true,
            // once the adapter is attached.
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        #endregion

        #region Events

        /// <summary>
        /// While the adapter reports a download in progress, Back asks for confirmation instead of
        /// leaving. Before the grid exists, the adapter is null and Back behaves normally.
        /// </summary>
        public override void OnBackPressed()
        {
            var adapter = (rvFiles?.GetAdapter() as FilesAdapter);
            if (adapter?.IsDownloading == true)
            {
                var btnYes = GetYesButton();
                var btnNo = GetNoButton();

                string title = GetString(Resource.String.msg_confirm_stoping);
                string cnt = GetString(Resource.String.msg_can_stop_Downloads);

                Helpers.Utils.Alert.ShowAlert(this, title, cnt, InteractiveAlertStyle.Info, btnNo, btnYes, null);
            }
            else
                base.OnBackPressed();
        }

        /// <summary>
        /// The No action only returns true, so the screen stays and its downloads keep running.
        /// </summary>
        private InteractiveActionButton GetNoButton()
        {
            return new InteractiveActionButton()
            {
                Action = () => { return true; },
                Title = GetString(Resource.String.No)
            };
        }

        /// <summary>
        /// Yes cancels the adapter's downloads before calling Finish, so leaving the screen comes
        /// after the cancellation.
        /// </summary>
        private InteractiveActionButton GetYesButton()
        {
            return new InteractiveActionButton()
            {
                Action = () =>
                {
                    var adapter = (rvFiles.GetAdapter() as FilesAdapter);
                    adapter.CancelDownloads();

                    Finish();
                    return true;
                },
                Title = GetString(Resource.String.Yes)
            };
        }


        /// <summary>
        /// Both connectivity hooks are empty, so losing or regaining the connection neither reloads
        /// nor hides this screen.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }

        #endregion
    }
}
