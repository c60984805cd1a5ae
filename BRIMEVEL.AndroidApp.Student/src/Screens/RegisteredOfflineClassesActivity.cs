/*
 * Shows the student's registered offline classes as a paged list and lets them open one or add
 * more. OnCreate binds the views and requests the first page. Each reply is appended to the shared
 * items list: the first batch builds the adapter, and later batches only report an inserted range.
 * The adapter's scroll-end event asks for the next page, and isLoading makes sure only one request
 * runs at a time and none runs after the last page. The floating button opens the
 * unregistered-classes screen for a result, and an Ok result resets paging and reloads the list
 * from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.CoordinatorLayout.Widget;
using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;

using Newtonsoft.Json;

using Xamarin.Essentials;

using static Android.Views.View;
using static Android.Widget.AbsListView;
using static Google.Android.Material.FloatingActionButton.FloatingActionButton;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar",
        Exported = true)]
    public class RegisteredOfflineClassesActivity : BaseActivity
    {
        public const int MenuId =Resource.Id.menuRegisteredOfflineClassActicity;

        private LinearLayoutManager verticalManager;
        private RecyclerView rvRegisteredOfflineClass;
        private RegisteredOfflineClassAdapter adapter;
        /// <summary>
        /// The adapter holds this same list by reference and every page is appended to it, so its
        /// count sets both the next page number and whether a reply is the first batch.
        /// </summary>
        private List<CourseOfflineModel> items;

        private Google.Android.Material.FloatingActionButton.FloatingActionButton fab;
        private ProgressBar progress;
        private ProgressBar progressbarmore;
        private TextView tvNoData;
        private WelnenexTextView tvTitle;

        /// <summary>
        /// True while a request is in flight, or once the last page has arrived; scroll-end events
        /// are ignored while it is set.
        /// </summary>
        private bool isLoading;
        private int page;
        private int perpage;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_registered_offline_class_list);
            base.OnCreate(savedInstanceState);
            InitWidget();
            GetDataAsync();
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            // Only an Ok result causes a reload. The unregistered-classes screen passes Ok back
            // when its detail screen returns Ok. The list is then replaced and paging restarts at
            // page 1 with 10 per page.
            if (resultCode == Android.App.Result.Ok)
            {
                page = 1;
                perpage = 10;
                // This is set before the request so scroll-end events cannot start a second load,
                // and the reply clears it. Because the new list starts empty, the first batch goes
                // through InitView and the adapter is rebuilt on it.
                isLoading = true;
                items = new List<CourseOfflineModel>();
                GetDataAsync();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        public void InitWidget()
        {
            page = 1;
            // The first page size is 5, and the next-page arithmetic and the first-batch check
            // both use this value.
            perpage = 5;
            items = new List<CourseOfflineModel>();

            tvTitle = FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
            tvTitle.Text = Resources.GetString(Resource.String.GeneralMyRegisteredClass);

            progress = FindViewById<ProgressBar>(Resource.Id.progress);
            progressbarmore = FindViewById<ProgressBar>(Resource.Id.progressbarmore);
            tvNoData = FindViewById<TextView>(Resource.Id.tvNoData);

            fab = FindViewById<Google.Android.Material.FloatingActionButton.FloatingActionButton>(Resource.Id.fab);
            fab.Click += Fab_Click;

            verticalManager = new LinearLayoutManager(this);
            rvRegisteredOfflineClass = FindViewById<RecyclerView>(Resource.Id.rvRegisteredOfflineClass);
            rvRegisteredOfflineClass.SetLayoutManager(verticalManager);
            rvRegisteredOfflineClass.HasFixedSize = true;

        }

        public void InitView()
        {
            adapter = new RegisteredOfflineClassAdapter(this, items);
            rvRegisteredOfflineClass.SetAdapter(adapter);
            adapter.OnScrollEnded += Adapter_OnScrollEnded;
            adapter.ItemClick += Adapter_ItemClick;
        }

        private void Adapter_OnScrollEnded()
        {
            if (!isLoading)
            {
                // The next page comes from how many items are held. With perpage 5 and 10 items,
                // 10 / 5 = 2, and the increment then requests page 3. A null list gives 0 before
                // the increment, so page 1 is requested.
                page = items?.Count() / perpage ?? 0;
                page++;
                progressbarmore.Visibility = ViewStates.Visible;
                isLoading = true;
                GetDataAsync();
            }
        }

        private void Adapter_ItemClick(CourseOfflineModel model)
        {
            Intent intent = new Intent(this, typeof(RegisteredOfflineClassDetails));
            intent.PutExtra("EntryId", model.EntryId);
            intent.PutExtra("TermOfId", model.TermOfID);
            StartActivity(intent);
        }

        public async void GetDataAsync()
        {
            try
            {
                var param = string.Format(AppConstant.SelectCourseOfflineUnfinished, page, perpage);

                var result = await HttpClientHelper.RequestWebApiAsync(this, param, RequestTypes.GetData, null, null, flagShowMessage: false);
                // This is cleared as soon as any reply arrives. After a failed request or an
                // unsuccessful result, the next scroll-end therefore asks for the same page again,
                // because the item count has not changed.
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

                // An empty reply ends paging, and shows the no-data text only when nothing is
                // loaded yet.
                if ((dataResult.Items?.Count ?? 0) == 0)
                {
                    isLoading = true;
                    progressbarmore.Visibility = ViewStates.Gone;
                    if (items.Count == 0)
                        Utils.ShowHideViewWithAnimation(tvNoData, progress);
                    return;
                }

                // A page shorter than perpage means it was the last one. The flag stops further
                // scroll-end loads until the list is rebuilt.
                if ((dataResult.Items.Count == 0) || dataResult.Items.Count < perpage)
                {
                    isLoading = true;
                }

                items.AddRange(dataResult.Items);
                tvNoData.Alpha = 0;
                if (dataResult.Items.Any())
                {
                    // Holding more items than one page means this reply was a later page. With
                    // perpage 5 and 5 items held, a second batch of 5 gives 10, so rows 5 to 9 are
                    // reported as inserted without rerunning the layout animation. Otherwise this
                    // is the first batch, and the adapter is built and shown.
                    if (items.Count > perpage)
                    {
                        progressbarmore.Visibility = ViewStates.Gone;
                        rvRegisteredOfflineClass.LayoutAnimation = null;
                        var index = items.Count - dataResult.Items.Count;
                        var count = dataResult.Items.Count;
                        (rvRegisteredOfflineClass.GetAdapter() as RegisteredOfflineClassAdapter).NotifyItemRangeInserted(index, count);
                    }
                    else
                    {
                        InitView();
                        Utils.ShowHideViewWithAnimation(rvRegisteredOfflineClass, progress);
                    }
                }
                else if (items.Count == 0)
                    Utils.ShowHideViewWithAnimation(tvNoData, progress);

            }
            catch (Exception ex)
            {
                // Any failure, including a reply that deserializes to null, is only logged, and
                // the progress views stay as they were.
                ErrorManager.AddLog(ex);
            }
        }

        private void Fab_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(UnRegisteredOfflineClassesActivity));
            // OnActivityResult checks only the result code, not request code 0.
            StartActivityForResult(intent, 0);
        }


        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }
    }
}
