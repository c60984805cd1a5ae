/*
 * Shows today's online classes for the current user's group. The layout and title are set before
 * base setup and the widgets are wired once. Every OnResume then requests the class list. A
 * non-empty result builds a TodayOnlineClassAdapter, while an empty list or a failed request shows
 * the no-data label instead. The adapter's URL click opens a recorded-film dialog, and its
 * session-stopped event repeats the request so the list refreshes; the upload button opens
 * OnlineTrainingFilesActivity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Xamarin.Essentials;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TodayOnlineClassActivity : BaseActivity
    {
        private TextView tv_Title;
        private RecyclerView Rv_main;
        private WelnenexTextView tvNoData;
        private ProgressBar progress;
        private TodayEduCalendarModel Model;
        private LinearLayout ll_Title;
        private Button btnUpload;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            // The layout is set first. A fresh bundle holding only the title is then passed to the
            // base class in place of savedInstanceState, and InitWidget runs only after
            // base.OnCreate.
            SetContentView(Resource.Layout.activity_List);
            var b = new Bundle();
            b.PutString(ACTIVITY_TITLE, GetString(Resource.String.TodayEduCalendarTitle));
            base.OnCreate(b);
            InitWidget();
        }

        private void InitWidget()
        {
            Rv_main = FindViewById<RecyclerView>(Resource.Id.Rv_main);
            Rv_main.SetLayoutManager(new LinearLayoutManager(this,LinearLayoutManager.Vertical,false));
            tv_Title = FindViewById<TextView>(Resource.Id.tv_Title);
            progress = FindViewById<ProgressBar>(Resource.Id.progress);
            tvNoData = FindViewById<WelnenexTextView>(Resource.Id.tvNoData);
            ll_Title = FindViewById<LinearLayout>(Resource.Id.ll_Title);
            // The title row is hidden here, although InitView still writes the model's date into
            // tv_Title.
            ll_Title.Visibility = Android.Views.ViewStates.Gone;
            btnUpload = FindViewById<Button>(Resource.Id.btnUpload);
            btnUpload.Click += BtnUpload_Click;

        }

        private void BtnUpload_Click(object sender, EventArgs e)
        {
            var intent = new Android.Content.Intent(this,typeof(OnlineTrainingFilesActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Nothing awaits this method; OnResume and the session-stopped handler only start it. The
        /// progress bar is hidden on every path, and the list is only rebuilt when the model holds
        /// at least one item.
        /// </summary>
        private async void InitRequestsAsync()
        {
            var result = await Requests.Education.GetTodayOnlineClassListAsync(PreferencesManager.CurrentUser.GroupID);
            if (result.GetIsSuccess)
            {
                Model = await result.Get<TodayEduCalendarModel>();
                // An empty list shows the no-data label and returns before InitView, so no new
                // adapter is attached.
                if (Model.List.Count == 0)
                {
                    tvNoData.Visibility = Android.Views.ViewStates.Visible;
                    progress.Visibility = Android.Views.ViewStates.Gone;
                    return;
                }
                InitView();
                progress.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                // A server-supplied friendly message is preferred; otherwise a generic "no detail
                // found" string is toasted.
                if (result.FriendlyError.IsNotEmpty())
                {
                    ErrorManager.FailWithToast(this, result.FriendlyError);
                }
                else
                {
                    ErrorManager.FailWithToast(this, Resource.String.Error_NoDetailFound);
                }
                tvNoData.Visibility = Android.Views.ViewStates.Visible;
                progress.Visibility = Android.Views.ViewStates.Gone;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reloading on every resume also refreshes the list after returning from the upload
            // screen.
            InitRequestsAsync();
        }

        private void InitView()
        {
            // A new adapter is built on each successful load, so the click and session handlers
            // attach to that new instance only.
            var adapter = new TodayOnlineClassAdapter(this, Model, Resource.Layout.list_item_today_edu_calendar4, false);
            adapter.HtmlForce = Model.HtmlForce;
            Rv_main.SetAdapter(adapter);
            tv_Title.Text = Model.Date;
            adapter.OnUrlClick += delegate (List<string> urls)
            {
                // A failure while creating or showing the dialog is logged rather than allowed to
                // escape the click handler.
                try
                {
                    var ft = SupportFragmentManager.BeginTransaction();
                    var frag = DialogFrag_RecordedFilm.Instance(urls);
                    frag.Show(ft, "");
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            };
            // A stopped session triggers a full re-request so the list reflects the server's
            // current state.
            adapter.OnSessionStopped += Adapter_OnSessionStopped;
        }

        private void Adapter_OnSessionStopped()
        {
            InitRequestsAsync();
        }

        /// <summary>
        /// Offline and online checks do nothing on this screen.
        /// </summary>
        public override void GotToOffLineMode()
        {

        }


        public override void TestIsOnline()
        {
        }
    }
}
