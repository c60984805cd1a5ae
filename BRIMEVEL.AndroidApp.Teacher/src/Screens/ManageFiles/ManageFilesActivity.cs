/*
 * Shows the files of one session, folder or online-training entry in a grid, marks which ones
 * already exist in the local database, and lets the teacher download or open them through
 * FilesAdapter. OnCreate reads the SessionFileModel passed as JSON, builds the toolbar title, and
 * starts one of three server requests chosen by FolderTitle and IsOnlineTrainingFileItem. On
 * success each request stores the list in files and calls InitViews; on failure it shows the
 * message and closes the screen. The auto-download switch is saved to settings and copied into the
 * adapter once one exists, and Back asks for confirmation while downloads run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.SweetAlerts;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles;

[Activity(Theme = "@style/AppTheme.NoActionBar", Exported = false)]
public class ManageFilesActivity : BaseActivity
{
    /// <summary>
    /// Intent extra key holding the JSON-serialized SessionFileModel; OnCreate deserializes it and
    /// reads its properties without a null check, so the screen must be started with this extra
    /// set.
    /// </summary>
    public static string SELECTED_SESSION = "BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles.SELECTED_SESSION";
    /// <summary>
    /// Intent extra key for whether files may be opened in another app on the device; it is read
    /// with a default of false and handed to FilesAdapter.
    /// </summary>
    public static string ALLOW_OPEN_IN_DEVICE = "BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles.ALLOW_OPEN_IN_DEVICE";
    private DB db = new DB();
    /// <summary>
    /// Server file list; it is null until a request succeeds, and after that it is never null
    /// because a missing list is replaced by an empty one.
    /// </summary>
    List<EducationalFileModel> files;
    ProgressBar progressBar;
    private SessionFileModel SelectedSession;
    private bool allowOpenInDevice;
    private ViewGroup mainForm;
    private RecyclerView rvFiles;
    private SwitchCompat switchAutoDownload;
 
    protected override void OnCreate(Bundle savedInstanceState)
    {
        // The layout is set before InitWidget so that its FindViewById calls can resolve the
        // progress bar, main form and switch.
        SetContentView(Resource.Layout.activity_manage_files);

        // A fresh bundle, not savedInstanceState, goes to base.OnCreate so that it can carry the
        // title under ACTIVITY_TITLE.
        Bundle savedInstanceState_m = new Bundle();
 
        InitWidget();
        try
        {

            // Makes sure the local downloaded-files table exists before InitViews queries it; any
            // exception here is swallowed and the screen carries on.
            db.CreateTable<Tbl_File>();
        }
        catch
        {
        }

        SelectedSession = JsonConvert.DeserializeObject<SessionFileModel>(Intent.GetStringExtra(SELECTED_SESSION));
        allowOpenInDevice = Intent.GetBooleanExtra(ALLOW_OPEN_IN_DEVICE, false);

        var title = SelectedSession.ClassTitle;
        // The class id is appended only when it is positive, e.g. ClassTitle "Math" and ClassId 12
        // give "Math - 12", which later becomes "Math - 12/" followed by the session text.
        if (SelectedSession.ClassId > 0) title += " - " + SelectedSession.ClassId;

        // Without a folder title the entry is a teacher file, an online-training item or a
        // session; the teacher check comes first, so an item flagged both ways gets the teacher
        // name in its title.
        if (string.IsNullOrEmpty(SelectedSession.FolderTitle))
        {
            if (SelectedSession.IsTeacherFileItem)
            {
                savedInstanceState_m.PutString(ACTIVITY_TITLE, $"{title}/{SelectedSession.Teacher.FullName}");
            }

            else if (SelectedSession.IsOnlineTrainingFileItem)
            {
                savedInstanceState_m.PutString(ACTIVITY_TITLE, $"{title}/{GetString(Resource.String.onlineTrainingFiles)}");
            }
            else
            {
                savedInstanceState_m.PutString(ACTIVITY_TITLE, $"{title}/{SelectedSession.SessionNumberText}");
            }

            // base.OnCreate runs only after the title is in the bundle; the request that follows
            // is not awaited, so OnCreate returns before the files arrive.
            base.OnCreate(savedInstanceState_m);

            if (SelectedSession.IsOnlineTrainingFileItem)
            {
                GetOnlineTrainingFilesAsync();
            }

            else
                InitRequestsAsync();
        }
        else
        {
            // A folder uses its own title alone, and its Id is read as a folder id rather than as
            // a calendar file id.
            savedInstanceState_m.PutString(ACTIVITY_TITLE, SelectedSession.FolderTitle);
            base.OnCreate(savedInstanceState_m);

            InitRequestsFileOfFolderAsync();
        }
    }

    private void InitWidget()
    {
        progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
        mainForm = FindViewById<ViewGroup>(Resource.Id.mainForm);
        switchAutoDownload = FindViewById<SwitchCompat>(Resource.Id.switchAutoDownload);

        // The setting is stored as "0" or "1", with "0" as the default when it is unset, so it is
        // parsed to an int and then to a bool.
        switchAutoDownload.Checked = Convert.ToBoolean(int.Parse(Helpers.Settings.GetValue(SettingsKeys.AutoDownloadFiles, "0")));
        switchAutoDownload.CheckedChange += SwitchAutoDownload_CheckedChange;
    }

    /// <summary>
    /// Saves the choice and passes it to the adapter. rvFiles stays null until a file request
    /// succeeds, so toggling before that point only saves the choice.
    /// </summary>
    private void SwitchAutoDownload_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
    {
        var value = "0";
        if (switchAutoDownload.Checked)
        {
            value = "1";
        }

        Helpers.Settings.SetValue(SettingsKeys.AutoDownloadFiles, value);

        var adapter = rvFiles?.GetAdapter() as FilesAdapter;
        if (adapter != null) adapter.AutoDownload = switchAutoDownload.Checked;
    }

    private async Task InitRequestsFileOfFolderAsync()
    {
        // Id is parsed as the folder id here; int.Parse throws if Id is not numeric.
        var model = new
        {
            SessionFileFolderId = int.Parse(SelectedSession.Id),
            FolderTitle = SelectedSession.FolderTitle
        };

        var result = await Utils.Communication.AppTeacherGetFilesOfSessionFileFolderAsync(model);

        if (result.Success == true)
        {
            files = result.Files ?? new List<EducationalFileModel>();
            InitViews();
        }
        else
        {
            Utils.Alert.ShowToast(this, result.Message, ToastLength.Short);
            Finish();
        }
    }

    private async Task GetOnlineTrainingFilesAsync()
    {
        var file = new
        {
            TeacherId = Helpers.Configs.TeacherId,
            ClassId = SelectedSession.ClassId,
            EducationalCalendarId = SelectedSession.EducationalCalendarId
        };

        // Online-training entries are fetched by teacher, class and calendar id instead of by
        // SelectedSession.Id.
        var result = await Utils.Communication.AppTeacherGetFilesAsync(file);
        if (result.Success == true)
        {
            files = result.Files ?? new List<EducationalFileModel>();
            // Every online-training file is flagged as a link and as downloaded, so the matching
            // loop in InitViews skips it.
            files.ForEach(x =>
            {
                x.IsBigBlueButtonUrl = true;
                x.Downloaded = true;
            });

            InitViews();
        }
        else
        {
            Utils.Alert.ShowToast(this, result.Message, ToastLength.Short);
            Finish();
        }
    }
    private async Task InitRequestsAsync()
    {
        // For an ordinary session, Id is parsed as the educational calendar file id.
        var model = new
        {
            TeacherId = Configs.TeacherId,
            ClassId = SelectedSession.ClassId,
            EducationalCalendarFileId = int.Parse(SelectedSession.Id)
        };

        var result = await Utils.Communication.AppTeacherGetFilesBySessionNumberAsync(model);

        if (result.Success == true)
        {
            files = result.Files ?? new List<EducationalFileModel>();
            InitViews();
        }
        else
        {
            Utils.Alert.ShowToast(this, result.Message, ToastLength.Short);
            Finish();
        }
    }

    private void InitViews()
    {
        rvFiles = FindViewById<RecyclerView>(Resource.Id.rvFiles);

        var screenWidth = Helpers.Utils.getScreenWidth(this);
        var numberColumn = 0;
        // Wide screens, where the isSw600Dp resource is true, get 8 columns; all others get 4.
        var isSw600Dp = Resources.GetBoolean(Resource.Boolean.isSw600Dp);
        if (isSw600Dp)
        {
            numberColumn = 8;
        }
        else
        {
            numberColumn = 4;
        }

        // Each cell side is an equal share of the width minus 4 for margins: a width of 1080 with
        // 4 columns gives 270 - 4 = 266, which is passed to FilesAdapter as size.
        var size = screenWidth / numberColumn;

        size -= 4; // for its margin

        rvFiles.SetLayoutManager(new GridLayoutManager(this, numberColumn)
        {
        });

        rvFiles.HasFixedSize = true;
        rvFiles.LayoutDirection = LayoutDirection.Locale;

        // The keys and Id of every locally stored file are loaded once, then searched in memory
        // for each server file.
        var dbFiles = db.Table<Tbl_File>().Select(x => new
        {
            x.Id,
            x.IsEducationalCalendarFile,
            x.EducationalCalendarFileId,
            x.SessionFileNameId
        }).ToList();

        foreach (var file in files.Where(x => x.IsBigBlueButtonUrl == false))
        {
            // A teacher file matches a row flagged IsEducationalCalendarFile with the same
            // EducationalCalendarFileId; any other file matches on SessionFileNameId alone. The
            // first match wins.
            var fileDb = dbFiles.Where(x =>
                    (x.IsEducationalCalendarFile == file.IsTeacherFile && file.IsTeacherFile && x.EducationalCalendarFileId == file.EducationalCalendarFileId)
                    || (file.IsTeacherFile == false && x.SessionFileNameId == file.SessionFileNameId)
                )

                .Select(x => new
                {
                    x.EducationalCalendarFileId,
                    x.IsEducationalCalendarFile,
                    x.Id
                })
                .FirstOrDefault();

            if (fileDb != null)
            {
                // A match marks the file as downloaded and replaces its Id with the local row's
                // Id.
                file.Downloaded = true;
                file.Id = fileDb.Id;
            }

            //if the file is a folder set as downloaded and can not download it
            if (file.FileType == FileManager.FileTypes.Folder)
            {
                file.Downloaded = true;
            }
        }

        var sessionAdapter = new FilesAdapter(this, files, size, SelectedSession, allowOpenInDevice);
        // The adapter starts with the switch's current state; later toggles reach it through
        // SwitchAutoDownload_CheckedChange.
        sessionAdapter.AutoDownload = switchAutoDownload.Checked;

        rvFiles.SetAdapter(sessionAdapter);

        // Shows the grid and hides the progress bar with an animation of duration 333.
        Utils.ShowHideViewWithAnimation(mainForm, progressBar, true, false, dur: 333);
    }

    /// <summary>
    /// While the adapter reports downloads in progress, Back shows a confirmation dialog instead of
    /// leaving; before the grid exists rvFiles is null and Back behaves normally.
    /// </summary>
    public override void OnBackPressed()
    {
        var adapter = rvFiles?.GetAdapter() as FilesAdapter;
        if (adapter?.IsDownloading == true)
        {
            var YesButton = GetYesButton();
            var NoButton = GetNoButton();

            var title = GetString(Resource.String.areYouSure);
            var message = GetString(Resource.String.downloadingFilesMessage);

            Utils.Alert.ShowAlert(this, title, message, InteractiveAlertStyle.Warning, NoButton, YesButton, null);
        }
        else
        {
            base.OnBackPressed();
        }
    }

    /// <summary>
    /// Cancel's action only returns true, so any downloads keep running.
    /// </summary>
    InteractiveActionButton GetNoButton()
    {
        return new InteractiveActionButton
        {
            Action = () => { return true; },
            Title = GetString(Resource.String.cancel),
        };
    }

    /// <summary>
    /// Confirming cancels the adapter's downloads before it finishes the activity; this button is
    /// built only from OnBackPressed after the adapter was found, so rvFiles is set when it runs.
    /// </summary>
    InteractiveActionButton GetYesButton()
    {
        return new InteractiveActionButton
        {
            Action = () =>
            {
                var adapter = rvFiles.GetAdapter() as FilesAdapter;
                adapter.CancelDownloads();
                Finish();
                return true;
            },
            Title = GetString(Resource.String.yes),
        };
    }

    /// <summary>
    /// Both overrides are empty, so this screen does nothing for the base class's offline and
    /// online hooks.
    /// </summary>
    public override void GotToOffLineMode()
    {
    }

    public override void TestIsOnline()
    {
    }
}
