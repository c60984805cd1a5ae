using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.SweetAlerts;
using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.EducationalHistory;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// Lists the student's past classes; choosing one shows its record in a dialog.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class EducationalHistoryActivity : BaseActivity, EducationalHistoryAdapter.IEducationalHistoryAdapter, IEducationalHistoryFragment
    {
        private List<EducationalHistory> educationalHistories;
        private EducationalHistory selectedHistory;

        private RecyclerView educationalHistoryRecycler;
        private ProgressBar progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.ac_educational_history);

                Bundle bundle = new Bundle();
                bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.act_notation_history));
                base.OnCreate(bundle);

                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
                InitRequestsAsync();
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        private async void InitRequestsAsync()
        {
            var res = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.GET_EDUCATIONAL_HISTORY, Models.RequestTypes.GetData);

            if (res.Success)
            {
                educationalHistories = JsonConvert.DeserializeObject<List<EducationalHistory>>(res.Content);

                InitViews();
            }
            else if (!res.Online)
            {
                OnNoInternetConnected();
            }
            else
            {
                Utils.ShowAlert(this, res.Message, InteractiveAlertStyle.Error);
            }
        }

        private void InitViews()
        {
            try
            {
                // The recycler is looked up only after data arrives, so before that it is null.
                educationalHistoryRecycler = FindViewById<RecyclerView>(Resource.Id.educationalHistoryRecycler);
                educationalHistoryRecycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
                educationalHistoryRecycler.HasFixedSize = true;
                EducationalHistoryAdapter adapter = new EducationalHistoryAdapter(this, educationalHistories);
                educationalHistoryRecycler.SetAdapter(adapter);

                Utils.ShowHideViewWithAnimation(educationalHistoryRecycler, progressBar, true);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
        }
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }

        /// <summary>
        /// Adapter callback; shows the chosen class's record.
        /// </summary>
        public void OnClickEducationalHistory(EducationalHistory model)
        {
            selectedHistory = model;
            var transaction = SupportFragmentManager.BeginTransaction();
            EducationalHistoryDialogMenuFragment.Instance(model).Show(transaction, nameof(EducationalHistoryDialogMenuFragment));
        }

        /// <summary>
        /// The record's dialog passes its taps here; copy puts the record's text on the clipboard.
        /// </summary>
        public void OnClick(View view)
        {
            if (view.Id == Resource.Id.tvCopy && selectedHistory != null)
            {
                var clipboard = (ClipboardManager)GetSystemService(ClipboardService);
                clipboard.PrimaryClip = ClipData.NewPlainText(selectedHistory.CompleteTitle, selectedHistory.CompleteTitle + "\n" + selectedHistory.CompleteSubTitle);
                Utils.ToastShow(this, Resource.String.Copied);
            }
        }
    }
}
