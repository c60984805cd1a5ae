/*
 * Lists the session file groups of one class and opens the file screen for a tapped group.
 * OnCreate reads the class from a JSON intent extra, sets the screen title, and starts a GET
 * request for the class's session files. The reply becomes an ApiModel; its sessions get display
 * texts and feed a RecyclerView adapter. Tapping an unlocked session copies class data onto it,
 * serializes it and opens ManageFilesActivity, while a locked one only shows an alert.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.OS;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using Newtonsoft.Json;
using Xamarin.Essentials;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Content;
using Java.Util;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Screens.ManageFiles
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", Exported = false)]
    public class ManageFilesSessionsActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra key; the caller must put a JSON-serialized ClassModel under it, because
        /// OnCreate deserializes and reads it right away.
        /// </summary>
        public static string SELECTED_CLASS = "BRIMEVEL.AndroidApp.Student.Screens.ManageFiles.SELECTED_CLASS";

        ProgressBar progressBar;

        ClassModel SelectedClass;

        /// <summary>
        /// Set from the reply before the adapter exists, so it is available when Session_OnClick
        /// reads TermFilesSessionFileIds.
        /// </summary>
        ApiModel model;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.manage_files_sessions_layout);

            // A fresh bundle rather than savedInstanceState goes to base.OnCreate, carrying
            // ACTIVITY_TITLE as "title - id", e.g. "Math - 12".
            Bundle bundle = new Bundle();

            SelectedClass = JsonConvert.DeserializeObject<ClassModel>(Intent.GetStringExtra(SELECTED_CLASS));

            bundle.PutString(ACTIVITY_TITLE, $"{SelectedClass.ClassTitle} - {SelectedClass.ClassId}");
            base.OnCreate(bundle);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);

            // The task is started but not awaited, so OnCreate returns while the request is still
            // running.
            InitRequestsAsync().GetAwaiter();
        }

        public class ApiModel
        {
            public bool Success { get; set; }
            public string Message { get; set; }
            public bool AllowOpenByDevice { get; set; }

            public string TermFilesSessionFileIds { get; set; }
            public List<SessionFileModel> Sessions { get; set; }
        }

        async Task InitRequestsAsync()
        {
            var result = await Utils.MakeApiRequestAsync(() =>
                HttpHelper.SendGetRequest(Preference, $"api/student/ClassController/GetSessionFiles?classId={SelectedClass.ClassId}", Utils.GetToken(this)),
                this, progressBar);

            if (result.Success)
            {
                // result.Data is turned back into text and parsed a second time, this time into
                // ApiModel.
                model = JsonConvert.DeserializeObject<ApiModel>(result.Data.ToString());

                if (model.Success)
                {
                    // Only a null Sessions list shows the empty view; an empty but non-null list
                    // still goes through InitViews.
                    if (model.Sessions == null)
                        this.FillNoRecordFoundView();
                    else
                    {
                        // Display texts are filled in before the adapter is built, so the adapter
                        // gets complete items.
                        model.Sessions.ForEach(Set_SessionNumberText_And_FilesCountText);
                        InitViews();
                    }
                }

                // Only a failed server reply shows model.Message; when result.Success is false
                // nothing more happens in this method.
                if (!model.Success)
                    Utils.Alert.ShowAlert(this, GetString(Resource.String.Message), model.Message);
            }
        }


        void InitViews()
        {
            RecyclerView recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);

            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            recyclerView.HasFixedSize = true;

            SessionFilesAdapter adapter = new SessionFilesAdapter(this, model.Sessions, model.AllowOpenByDevice);
            adapter.OnClick += Session_OnClick;

            recyclerView.SetAdapter(adapter);

            Utils.ShowHideViewWithAnimation(recyclerView, progressBar, true);
        }


        void Session_OnClick(SessionFileModel model, bool allowOpenInDevice)
        {
            if (model.IsLocked)
            {

                // The tapped item is changed in place: an empty LockedText is replaced with the
                // resource text and stays on the item.
                model.LockedText = string.IsNullOrEmpty(model.LockedText) ? GetString(Resource.String.locked_text) : model.LockedText;
                Utils.Alert.ShowAlert(this, GetString(Resource.String.Message), model.LockedText);
                return;
            }

            // Class id and title are copied onto the item so the next screen receives them inside
            // the single JSON extra.
            model.ClassId = SelectedClass.ClassId;
            model.ClassTitle = SelectedClass.ClassTitle;

            // Only term-file items carry the reply-level TermFilesSessionFileIds; every other item
            // gets an empty string, which also clears any value set by an earlier tap.
            if (model.IsTermFiles)
            {
                model.TermFilesSessionFileIds = this.model.TermFilesSessionFileIds;
            }
            else
            {
                model.TermFilesSessionFileIds = "";
            }


            var sessionFileJson = JsonConvert.SerializeObject(model);

            Intent intent = new Intent(this, typeof(ManageFilesActivity));
            intent.PutExtra(ManageFilesActivity.SELECTED_SESSION, sessionFileJson);
            intent.PutExtra(ManageFilesActivity.ALLOW_OPEN_IN_DEVICE, allowOpenInDevice);
            StartActivity(intent);


        }

        /// <summary>
        /// The offline and reconnect callbacks do nothing on this screen.
        /// </summary>
        public override void GotToOffLineMode()
        {

        }

        public override void OnInternetConnected()
        {

        }

        /// <summary>
        /// Session 0 that is not an online-training item is marked IsTermFiles and labelled with a
        /// fixed literal, the same in both branches; every other item gets the Session resource, a
        /// space and its number. With RTL on, numbers go through ToPersianNumberIfNeed:
        /// SessionNumber 3 and FilesCount 5 give the Session text plus " " plus the converted "3",
        /// and FilesCount_withoutColon plus the converted "5".
        /// </summary>
        void Set_SessionNumberText_And_FilesCountText(SessionFileModel x)
        {
            if (PreferencesManager.IsRtl)
            {
                if (x.SessionNumber == 0 && !x.IsOnlineTrainingFileItem)
                {
                    x.IsTermFiles = true;
                    x.SessionNumberText = "فایل های ترم";
                }
                else
                {
                    x.SessionNumberText = GetString(Resource.String.Session) + " " + Extentions.ToPersianNumberIfNeed(x.SessionNumber.ToString());
                }

                x.FilesCountText = GetString(Resource.String.FilesCount_withoutColon) + Extentions.ToPersianNumberIfNeed(x.FilesCount.ToString());
            }
            else
            {
                if (x.SessionNumber == 0 && !x.IsOnlineTrainingFileItem)
                {
                    x.IsTermFiles = true;
                    x.SessionNumberText = "فایل های ترم";
                }
                else
                {
                    x.SessionNumberText = GetString(Resource.String.Session) + " " + x.SessionNumber.ToString();
                }


                x.FilesCountText = GetString(Resource.String.FilesCount_withoutColon) + x.FilesCount.ToString();
            }

        }


    }
}
