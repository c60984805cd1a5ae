/*
 * Lists the student's classes for file management and opens the session screen for the chosen
 * class. OnCreate sets the title and starts a single request. A successful response fills classes,
 * and InitViews binds them to a vertical ClassesAdapter. Its click handler passes the chosen
 * ClassModel as JSON to ManageFilesSessionsActivity.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using Newtonsoft.Json;
using Android.OS;
using Android.SweetAlerts;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Adapters;
using AndroidX.AppCompat.Widget;
using System.Runtime.CompilerServices;

namespace BRIMEVEL.AndroidApp.Student.Screens.ManageFiles
{
    [Android.App.Activity(Theme = "@style/AppTheme.NoActionBar",
                       Exported = false)]
    public class ManageFilesClassesActivity : BaseActivity
    {
        #region Fields

        List<ClassModel> classes;
        private ProgressBar progressBar;

        /// <summary>
        /// Public constant that holds the action_manage_file menu item id.
        /// </summary>
        public const int MenuId = Resource.Id.action_manage_file;

        #endregion

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_manage_files_classes);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.manage_files));

            // Called with a bundle that carries ACTIVITY_TITLE instead of savedInstanceState.
            base.OnCreate(bundle);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarLoading);

            InitRequestsAsync();
        }

        #region InitRequestsAsync

        /// <summary>
        /// async void, so OnCreate cannot await it and its exceptions do not reach the caller. On
        /// any failure it shows an alert with no retry action and leaves the list unbuilt.
        /// </summary>
        private async void InitRequestsAsync()
        {
            //لیست کلاس ها
            var result = await HttpClientHelper.RequestWebApiAsync(this,
                                                                   $"api/Student/ManageFile/GetClasses",
                                                                   RequestTypes.GetData,
                                                                   showLoading: true);

            if (result.Success)
            {
                OperationResult<List<ClassModel>> _classes = JsonConvert.DeserializeObject<OperationResult<List<ClassModel>>>(result.Content);
                if (!_classes.Success)
                {
                    if (string.IsNullOrEmpty(_classes.Message))
                        _classes.Message = GetString(Resource.String.msg_error_in_process_data);

                    Utils.ShowAlert(this, _classes.Message, InteractiveAlertStyle.Error, null);

                    return;
                }

                // Data is passed to ClassesAdapter exactly as received, including when it is null.
                classes = _classes.Data;

                InitViews();
            }
            else if (!result.Online)
                Utils.ShowAlert(this, Resource.String.msg_connection_failed, InteractiveAlertStyle.Error, null);
            else
                Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);
        }

        #endregion

        #region InitViews

        private void InitViews()
        {
            var rvClasses = FindViewById<RecyclerView>(Resource.Id.rvMain);
            rvClasses.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvClasses.HasFixedSize = true;

            var adapter = new ClassesAdapter(this, classes);
            adapter.OnClick += Class_OnClick;
            rvClasses.SetAdapter(adapter);

            Utils.ShowHideViewWithAnimation(rvClasses, progressBar, true);
        }

        /// <summary>
        /// The class travels as JSON under SELECTED_CLASS, so the session screen has to read that
        /// same key and deserialize it.
        /// </summary>
        private void Class_OnClick(ClassModel model)
        {
            string obj = JsonConvert.SerializeObject(model);

            Intent intent = new Intent(this, typeof(ManageFilesSessionsActivity));
            intent.PutExtra(ManageFilesSessionsActivity.SELECTED_CLASS, obj);

            StartActivity(intent);
        }

        #endregion

        #region Events

        /// <summary>
        /// Both connectivity hooks are empty, so a connection change does not reload the class
        /// list.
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
