/*
 * Loads certificates from the web API, sending the token object, and lists them; tapping one hands
 * its download address to another app. OnCreate sets the layout, passes the title up to
 * BaseActivity, prepares the RecyclerView, then starts the request. Only after a successful
 * response does the progress bar give way to the list, with the adapter and its click handler
 * attached.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Connection;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar"
        , Exported = true
        )]
    public class ShowCertificateActivity : BaseActivity
    {
        public const int MenuId = Resource.Id.login_menu;

        List<CertificateModel> Items;

        RecyclerView rvItems;
        ProgressBar progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_show_certificate);

            // A fresh bundle carrying the title under ACTIVITY_TITLE goes to the base call in
            // place of savedInstanceState, and the layout is already set before that call.
            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.activity_title_my_certification));

            base.OnCreate(bundle);

            InitWidget();


            InitRequestsAsync();
        }

        void InitWidget()
        {
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            rvItems = FindViewById<RecyclerView>(Resource.Id.item_recycler);

            rvItems.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
        }

        async void InitRequestsAsync()
        {
            // The endpoint is the parent or the student certificate list, chosen by
            // AppConstant.IsAppParent; the request body is only the token object.
            var result = await Helpers.HttpClientHelper.RequestWebApiAsync(this,
                BrimevelApp.Instance.BaseUrl + (AppConstant.IsAppParent ? "Api/Anonymus/GetParentCertificates" : "Api/Anonymus/GetStudentCertificates"),
                RequestTypes.Post, BrimevelApp.Instance.CreateTokenObj<object>(), HttpClientHelper.serviceUnavailableErrorMsg, showUnexpectedError: false);

            // On failure only a toast of the response content is shown: the progress bar stays
            // visible and no adapter is set.
            if (!result.Success)
            {
                Helpers.Utils.ShowToast(this, result.Content);
                return;
            }

            Items = result.Content.DeserializeToType<List<CertificateModel>>();

            progressBar.Visibility = ViewStates.Gone;
            rvItems.Visibility = ViewStates.Visible;


            InitView();
        }

        void InitView()
        {
            var adapter = new CertificateAdapter(this, Items);
            adapter.OnClicked += Adapter_OnClicked;
            rvItems.SetAdapter(adapter);
        }

        private void Adapter_OnClicked(CertificateModel model)
        {
            // Opens the certificate's DownloadUrl with an ACTION_VIEW intent, so whichever
            // installed app handles that URI shows or downloads it.
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(model.DownloadUrl));
            StartActivity(intent);
        }

        /// <summary>
        /// Going offline and reconnecting leave this screen as it is; the load runs only once, from
        /// OnCreate.
        /// </summary>
        public override void GotToOffLineMode()
        {

        }

        public override void OnInternetConnected()
        {

        }
    }
}
