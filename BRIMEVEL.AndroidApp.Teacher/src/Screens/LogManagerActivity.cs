/*
 * Shows the saved Tbl_Error log rows in a vertical list and lets the user delete them all.
 * OnCreate sets the layout and starts the base activity with the title "LOG". It then loads the
 * rows into the errors field, and InitViews binds that list to a LoggerManageAdapter and replaces
 * the progress bar with the list. If loading fails, the activity shows a toast and closes. Errors
 * while building the views are passed to ErrorManager.AddLog, and TestIsOnline reruns the whole
 * load.
 */
using Android.App;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    class LogManagerActivity : BaseActivity
    {
        public static string MESSAGE_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.LogManagerActivity.MESSAGE_ID";

        /// <summary>
        /// Filled by InitRequestsAsync and handed to the adapter as is, so the adapter shows the
        /// rows as they were when loaded.
        /// </summary>
        private List<Tbl_Error> errors;
        private RecyclerView messagesRecycler;
        private ProgressBar progressBar;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_log_manager);
            // The base class receives this new bundle carrying only the title, not
            // savedInstanceState.
            Android.OS.Bundle intentBundle = new Android.OS.Bundle();
            intentBundle.PutString(ACTIVITY_TITLE, "LOG");
            base.OnCreate(intentBundle);

            progressBar = (ProgressBar)FindViewById(Resource.Id.progress_login);

            InitRequestsAsync();
        }

        private void InitRequestsAsync()
        {
            try
            {
                DB db = new DB();
                // ToList reads every row up front. Any exception here skips InitViews, shows the
                // toast and closes the activity.
                errors = db.Table<Tbl_Error>().ToList();

                InitViews();
            }
            catch
            {
                Utils.ToastShow(this, Resource.String.log_error_while, false);

                Finish();
            }
        }

        private void InitViews()
        {
            try
            {
                var buttonDeleteAll = (Button)FindViewById(Resource.Id.btnDelete);

                messagesRecycler = (RecyclerView)FindViewById(Resource.Id.recycler_messages);
                messagesRecycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
                messagesRecycler.HasFixedSize = true;
                LoggerManageAdapter adapter = new LoggerManageAdapter(this, errors);
                Animation animation =
                    AnimationUtils.LoadAnimation(this, Resource.Animation.layout_fall_down);
                // Gives the items a fall-down entrance animation when the list is first laid out.
                messagesRecycler.LayoutAnimation = new LayoutAnimationController(animation);
                messagesRecycler.SetAdapter(adapter);
                Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, true, false);

                buttonDeleteAll.Click += (a, e) =>
                {
                    DB db = new DB();
                    // Deletes all logged rows. The adapter still
                    // holds the list loaded earlier, so notifying it does not remove items from
                    // view.
                    db.Table<Tbl_Error>().Delete();

                    adapter.NotifyDataSetChanged();
                };

            }
            catch (Java.Lang.Exception e)
            {
                ErrorManager.AddLog(e);
            }
            catch (System.Exception e)
            {
                ErrorManager.AddLog(e);
            }
        }

        public override void GotToOffLineMode()
        {
            // Cancels the app's pending requests and shows the list with what is already loaded,
            // without reloading.
            BrimevelApp.Instance.CancelPendingRequests();

            Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, true, false);
        }

        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }
    }
}
