/*
 * Lists the sessions of one class and opens the file screen for the tapped session. OnCreate reads
 * the ClassModel passed as JSON and titles the screen with its title and id, then the request
 * fetches a JSON payload that is deserialized into ApiModel. Each session gets display labels
 * before SessionFilesAdapter shows them, and session number 0 is treated as the term-files entry.
 * Tapping a locked session shows an error alert; any other session is filled in with class details
 * and term-file ids, then sent as JSON to ManageFilesActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles;

[Activity(Theme = "@style/AppTheme.NoActionBar", Exported = false)]
public class ManageFilesSessionsActivity : BaseActivity
{
    public static string SELECTED_CLASS = "BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles.SELECTED_CLASS";
    ProgressBar progressBar;
    private ClassModel SelectedClass;
    /// <summary>
    /// Parsed server payload; InitViews and Session_OnClick read its sessions, device-open flag and
    /// term-file ids, so both rely on the request having succeeded.
    /// </summary>
    private ApiModel model;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        SetContentView(Resource.Layout.activity_long_list);

        Bundle savedInstanceState_m = new Bundle();

        //get class model
        SelectedClass = JsonConvert.DeserializeObject<ClassModel>(Intent.GetStringExtra(SELECTED_CLASS));

        // The title is always "ClassTitle - ClassId", even when the id is zero.
        savedInstanceState_m.PutString(ACTIVITY_TITLE, SelectedClass.ClassTitle + " - " + SelectedClass.ClassId);

        base.OnCreate(savedInstanceState_m);

        progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

        InitRequestsAsync();
    }

    private async Task InitRequestsAsync()
    {
        var model = new
        {
            TeacherId = Configs.TeacherId,
            ClassId = SelectedClass.ClassId
        };

        var result = await Utils.Communication.AppTeacherGetSessionsAsync(model);

        if (result.Success == true)
        {
            // The sessions arrive as a JSON string in result.Data and are deserialized into the
            // nested ApiModel.
            this.model = JsonConvert.DeserializeObject<ApiModel>(result.Data);

            // The two branches differ only in that the right-to-left branch passes session numbers
            // and file counts through ToPersianNumberIfNeed.
            if (PreferencesManager.IsRtl)
            {
                // Select is lazy, so ToList is what makes the lambda run; the lambda edits each
                // session in place, and the resulting list itself is not kept.
                this.model.Sessions.Select(x =>
                {

                    // Session number 0 is the term-files entry: it is flagged IsTermFiles and
                    // given a fixed label instead of a number.
                    if (x.SessionNumber == 0)
                    {
                        x.IsTermFiles = true;
                        x.SessionNumberText = "فایل های ترم";
                    }

                    else
                    {
                        x.SessionNumberText = GetString(Resource.String.SessionNumber) + " " + x.SessionNumber.ToString().ToPersianNumberIfNeed();
                    }


                    // The count is appended straight after the CountOfFiles string, with no
                    // separator added here.
                    x.FilesCountText = GetString(Resource.String.CountOfFiles) + x.FilesCount.ToString().ToPersianNumberIfNeed();
                    return x;
                }).ToList();
            }
            else
            {
                this.model.Sessions.Select(x =>
                {

                    if (x.SessionNumber == 0)
                    {
                        x.IsTermFiles = true;

                        x.SessionNumberText = "فایل های ترم";
                    }
                    else
                    {
                        x.SessionNumberText = GetString(Resource.String.SessionNumber) + " " + x.SessionNumber;
                    }

                    x.FilesCountText = GetString(Resource.String.CountOfFiles) + x.FilesCount;
                    return x;
                }).ToList();
            }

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
        var rv = FindViewById<RecyclerView>(Resource.Id.rv);

        rv.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
        rv.HasFixedSize = true;

        // AllowOpenByDevice from the payload is handed to the adapter together with the sessions.
        var adapter = new SessionFilesAdapter(this, model.Sessions, model.AllowOpenByDevice);

        adapter.OnClick += Session_OnClick;
        rv.SetAdapter(adapter);

        Utils.ShowHideViewWithAnimation(rv, progressBar, true, false, dur: 333);
    }


    private void Session_OnClick(SessionFileModel model, bool allowOpenInDevice)
    {
        if (model.IsLocked)
        {
            // Locked sessions stop here, and an empty LockedText falls back to the generic locked
            // string.
            model.LockedText = string.IsNullOrEmpty(model.LockedText) ? this.GetString(Resource.String.locked) : model.LockedText;
            Utils.Alert.ShowAlert(this, this.GetString(Resource.String.access_deny), model.LockedText, Android.SweetAlerts.InteractiveAlertStyle.Error, null, null, null);
            return;
        }

        // Class id and title are copied in because ManageFilesActivity builds its title and its
        // requests from them.
        model.ClassId = SelectedClass.ClassId;
        model.ClassTitle = SelectedClass.ClassTitle;
        // Only the term-files entry carries the payload's TermFilesSessionFileIds; every other
        // session gets an empty string.
        if (model.IsTermFiles)
        {
            model.TermFilesSessionFileIds = this.model.TermFilesSessionFileIds;
        }
        else
        {
            model.TermFilesSessionFileIds = "";
        }

        var json = JsonConvert.SerializeObject(model);
        Intent _Activity = new Intent(this, typeof(ManageFilesActivity));

        _Activity.PutExtra(ManageFilesActivity.SELECTED_SESSION, json);
        _Activity.PutExtra(ManageFilesActivity.ALLOW_OPEN_IN_DEVICE, allowOpenInDevice);

        StartActivity(_Activity);

    }

    public override void GotToOffLineMode()
    {
    }

    public override void TestIsOnline()
    {
    }

    /// <summary>
    /// Shape of the JSON carried in the sessions response's Data field.
    /// </summary>
    public class ApiModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool AllowOpenByDevice { get; set; }
        public string TermFilesSessionFileIds { get; set; }
        public List<SessionFileModel> Sessions { get; set; }
    }
}
