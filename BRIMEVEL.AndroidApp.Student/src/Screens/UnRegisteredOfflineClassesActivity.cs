/*
 * Shows the offline classes the student can still register for as a paged list, and opens a detail
 * screen for the chosen class. Paging works like the registered-classes list: items accumulate in
 * one list, isLoading blocks overlapping or further requests, and the adapter's scroll-end event
 * asks for the next page at 10 items per page. The detail screen is started for a result. When it
 * returns Ok, this screen passes Ok to its own caller and closes, which lets the
 * registered-classes screen reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;

using Newtonsoft.Json;

using static Android.Widget.AbsListView;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar",
        Exported = true)]
    public class UnRegisteredOfflineClassesActivity : BaseActivity
    {
        private LinearLayoutManager verticalManager;
        private RecyclerView rvUnRegisteredOfflineClass;
        private UnRegisteredOfflineClassAdapter adapter;
        /// <summary>
        /// The adapter holds this same list by reference; pages are appended to it, and its count
        /// drives the next page number.
        /// </summary>
        private List<CourseOfflineModel> items;

        private ProgressBar progress;
        private ProgressBar progressbarmore;
        private TextView tvNoData;
        private WelnenexTextView tvTitle;

        /// <summary>
        /// True while a request runs or after a short or empty page; scroll-end loads are skipped
        /// while it is set.
        /// </summary>
        private bool isLoading;
        private int page;
        private int perpage;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_unregistered_offline_class_list);
            base.OnCreate(savedInstanceState);
            InitWidget();
            InitRequestsAsync();
        }

        public void InitWidget()
        {
            page = 1;
            // The page size is 10, and both the next-page arithmetic and the first-batch test
            // depend on it.
            perpage = 10;
            items = new List<CourseOfflineModel>();

            progress = FindViewById<ProgressBar>(Resource.Id.progress);
            progressbarmore = FindViewById<ProgressBar>(Resource.Id.progressbarmore);
            tvNoData = FindViewById<TextView>(Resource.Id.tvNoData);
            tvTitle = FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
            tvTitle.Text = Resources.GetString(Resource.String.GeneralAvailableClasses);

            verticalManager = new LinearLayoutManager(this);
            rvUnRegisteredOfflineClass = FindViewById<RecyclerView>(Resource.Id.rvUnRegisteredOfflineClass);
            rvUnRegisteredOfflineClass.SetLayoutManager(verticalManager);

            rvUnRegisteredOfflineClass.HasFixedSize = true;
        }

        public void InitView()
        {
            adapter = new UnRegisteredOfflineClassAdapter(this, items);
            rvUnRegisteredOfflineClass.SetAdapter(adapter);
            adapter.OnScrollEnded += Adapter_OnScrollEnded;
            adapter.ItemClick += Adapter_ItemClick; ;
        }

        private void Adapter_ItemClick(CourseOfflineModel model)
        {
            Intent intent = new Intent(this, typeof(TelvebexERP.AndroidApp.Screen.OfflineClass.UnRegisteredOfflineClassDetails));
            // The detail screen receives the whole class model serialized to JSON rather than only
            // its ids.
            intent.PutExtra("Model", JsonConvert.SerializeObject(model));
            StartActivityForResult(intent, 0);
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            if (resultCode == Android.App.Result.Ok)
            {
                // Ok is forwarded so the caller sees it in its own OnActivityResult; any other
                // result leaves this screen open.
                SetResult(Android.App.Result.Ok);
                Finish();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void Adapter_OnScrollEnded()
        {
            if (!isLoading)
            {
                // With 20 items held, 20 / 10 = 2, and the increment makes page 3 the next
                // request.
                page = items?.Count() / perpage ?? 0;
                page++;
                progressbarmore.Visibility = ViewStates.Visible;
                isLoading = true;
                InitRequestsAsync();
            }
        }

        public async void InitRequestsAsync()
        {
            try
            {
                var param = string.Format(AppConstant.SelectCourseOfflineCanRegister, page, perpage);

                var result = await HttpClientHelper.RequestWebApiAsync(this, param, Models.RequestTypes.GetData, null, null, flagShowMessage: false);
                // This is cleared on any reply, so after an unsuccessful result the next
                // scroll-end retries the same page.
                isLoading = false;

                if (!result.Success)
                {
                    Utils.ToastShow(this, result.Message);
                    return;
                }

                
                var dataResult = JsonConvert.DeserializeObject<OfflineClassModel>(result.Content);

                if (!dataResult.Success)
                {
                    Utils.ToastShow(this, dataResult.Message);
                    return;
                }

                // When the page has no items, nothing is added and further loads stop. The no-data
                // text is shown only if the list is still empty.
                if ((dataResult.Items?.Count ?? 0) == 0)
                {
                    isLoading = true;
                    progressbarmore.Visibility = ViewStates.Gone;
                    if (items.Count == 0)
                        Utils.ShowHideViewWithAnimation(tvNoData, progress);
                    return;
                }

                // A short page, such as 4 items when 10 were asked for, is taken as the last one.
                // It keeps isLoading set so no more pages are requested.
                if ((dataResult.Items.Count == 0) || dataResult.Items.Count < perpage)
                {
                    isLoading = true;
                }

                items.AddRange(dataResult.Items);
                tvNoData.Alpha = 0;
                if (dataResult.Items.Any())
                {
                    // For a later page, the list view is shown again and a new adapter is built
                    // over the same items list before the newly appended range is reported.
                    if (items.Count > perpage)
                    {
                        progressbarmore.Visibility = ViewStates.Gone;
                        Utils.ShowHideViewWithAnimation(rvUnRegisteredOfflineClass, progress);
                        InitView();
                        rvUnRegisteredOfflineClass.LayoutAnimation = null;
                        (rvUnRegisteredOfflineClass.GetAdapter() as UnRegisteredOfflineClassAdapter).NotifyItemRangeInserted(items.Count - dataResult.Items.Count - 1, dataResult.Items.Count);
                    }
                    else
                    {
                        // For the first batch, the adapter is created on the filled list and the
                        // progress bar is swapped for it.
                        InitView();
                        Utils.ShowHideViewWithAnimation(rvUnRegisteredOfflineClass, progress);
                    }
                }
                else if (items.Count == 0)
                    Utils.ShowHideViewWithAnimation(tvNoData, progress);

            }
            catch (Exception ex)
            {
                // Exceptions, including a reply that deserializes to null, are only logged, and
                // the progress views are left unchanged.
                ErrorManager.AddLog(ex);
            }
        }

        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }
    }
}
