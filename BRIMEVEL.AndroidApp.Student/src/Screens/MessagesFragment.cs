using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Helpers.DB_Helper;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait,Exported = true)]
    public class MessagesFragment : BRIMEVELFragment
    {
        #region ========== Fields...

        // اسم پاس داده شده به بیرون
        public static string MESSAGE_ID = "BRIMEVEL.AndroidApp.Student.Screens.MessagesActivity.MESSAGE_ID";

        // پارامتر
        private int PerPage = 10;
        /// <summary>
        /// One-based page number; reset to 1 on resume or reload so the list is rebuilt from the
        /// start.
        /// </summary>
        private int Page = 1;

        // لیست
        private List<MessagesModel> listMessages;

        // نمایش لیست
        private RecyclerView messagesRecycler;

        private ProgressBar progressBar;

        // چرخ در پایان لیست برای نمایش لودینگ اطلاعات بعدی
        private ProgressBar progressLoadMore;

        // اگر تمام اطلاعات نمایش داده شده باشد
        // دیگر کاربر اجازه ریکوئست ندارد
        private bool IsAllDataLoaded;

        // درخواست صفحه بعدی در حال انجام است
        private bool IsLoadingMore;

        // لیبل نمایش عدم وجود اطلاعات
        private WelnenexTextView noDataForm;

        // رویداد بعد از لدو شدن اطلاعات
        // این رویداد جهت نمایش اولین پیام و حذف برای ارورفیس استفاده می شود
        public delegate void DataLoadedHandler();
        /// <summary>
        /// Raised only after a successful first-page response that parsed to a list.
        /// </summary>
        public event DataLoadedHandler DataLoaded;
        #endregion

        #region ========== Constructor...

        public MessagesFragment()
        {
        }
        #endregion

        #region ========== Properities...

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_messages, container, false);
            var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarLayout);
            if (toolbar != null)
                toolbar.Visibility = ViewStates.Gone;

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitWidget();

            // Fire-and-forget; exceptions from the task are not observed here.
            InitRequestsAsync().GetAwaiter();
        }
        #endregion

        #region ========== Initial Methods...

        private void InitWidget()
        {
            noDataForm = View.FindViewById<WelnenexTextView>(Resource.Id.noDataForm);
            progressBar = View.FindViewById<ProgressBar>(Resource.Id.progressBar);
            messagesRecycler = View.FindViewById<RecyclerView>(Resource.Id.rv_peyams);
            progressLoadMore = View.FindViewById<ProgressBar>(Resource.Id.progressbar_loadmore);
        }

        private async Task InitRequestsAsync()
        {
            // اگر به این بخش برای این قسمت دسترسی ندارند
            var result = AccessPageHelper.CanOpen(Context, nameof(MessagesFragment));
            if (!result.Success)
            {
                Utils.ShowAlert(Activity, Resources.GetString(Resource.String.Error), result.Message, InteractiveAlertStyle.Error, null);
                Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hasData: true);
                return;
            }

            // طی کردن وضعیت
            // نمایش فرم
            if (!Utils.IsOnline(Context))
            {
                Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, hasData: false);
                return;
            }

            // در صورتی بار اول بوده و قبلا آدبتر ست شده
            // مجددا ست می شود با این روش برای تغییر برنامه درسی آدپتر ریست می شود
            if (listMessages != null && Page == 1)
            {
                listMessages = new List<MessagesModel>();
                messagesRecycler.SetAdapter(null);
                noDataForm.Alpha = 0;
                progressBar.Alpha = 1;
                progressBar.Visibility = ViewStates.Visible;
                Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, hasData: false);
            }

            string path;
            if (AppConstant.IsAppParent)
            {
                path = $"Api/Student/QueueSMSsForParent/?CodedParentId={Parent.CodedParentId}&Page={Page}&PerPage={PerPage}";
            }
            else
            {
                path = $"Api/Student/QueueSMSs/?Page={Page}&PerPage={PerPage}";
            }

            // اجرای ریکوئست
            var response = await HttpClientHelper.RequestWebApiAsync(Context, path, RequestTypes.GetData, null, null, true, false, false);
            if (response.Success)
            {
                // لیست پیام ها
                var tmpMessages = JsonConvert.DeserializeObject<List<MessagesModel>>(response.Content);
                // A JSON body of "null" leaves the list as is and shows the no-data view.
                if (tmpMessages == null)
                {
                    Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hasData: true);
                    return;
                }

                // اگر بار اول باشد
                if (Page == 1)
                {
                    // رویداد پایان انیمیشن صورت گرفته باشد
                    DataLoaded?.Invoke();
                }

                // اگر به تعداد پر شده باشد
                // یعنی اطلاعات تمام شده بار دیگر دریافت نشود
                if (tmpMessages.Count == 0
                    || tmpMessages.Count < PerPage)
                {
                    IsAllDataLoaded = true;
                }

                // پر کردن لیست
                listMessages = listMessages ?? new List<MessagesModel>();
                listMessages.AddRange(tmpMessages);

                // ست کردن آدپتر
                if (tmpMessages.Any())
                {
                    // More than one page means the adapter already exists, so only the new range
                    // is notified; for example, 20 items after adding 10 inserts at positions 10
                    // to 19.
                    if (listMessages.Count > PerPage)
                    {
                        // تنظیم  udapter notify 
                        messagesRecycler.LayoutAnimation = null;
                        (messagesRecycler.GetAdapter() as MessagesAdapter).NotifyItemRangeInserted(listMessages.Count - tmpMessages.Count, tmpMessages.Count);
                    }
                    else
                    {
                        // تنظیم  udapter 
                        InitViews();
                    }
                }
                else
                {
                    // عدم وجود اطلاعات
                    if (listMessages.Count == 0)
                    {
                        Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hasData: true);
                    }
                }
            }
            else if (!response.Online)
            {
                Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, hasData: false);
                Utils.ToastShow(Context, Resource.String.NotInternet, toastLong: true);
            }
            else
            {
                Utils.ToastShow(Context, response.Message, toastLong: true);
            }
        }

        private void InitViews()
        {
            //LayoutManager
            messagesRecycler.SetLayoutManager(new LinearLayoutManager(Context)
            {
                Orientation = LinearLayoutManager.Vertical,
                ReverseLayout = false,
            });
            messagesRecycler.HasFixedSize = true;

            var adapter = new MessagesAdapter(Context, listMessages);
            adapter.OnScrollEnded += Adapter_OnScrollEnded;

            // پخش انیمیشن برای لیست
            Animation animation = AnimationUtils.LoadAnimation(Context, Resource.Animation.VerInitFromTop);
            messagesRecycler.LayoutAnimation = new LayoutAnimationController(animation);

            // ست کردن آدپتر
            messagesRecycler.SetAdapter(adapter);

            // نمایش فرم
            Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, hasData: true);

            // PushNotification حذف
            // حذف نمایش تمام نوتیفیکیشن های صادر شده
            NotificationManager mNManager = (NotificationManager)Context.GetSystemService(Android.Content.Context.NotificationService);
            // Cancels only the notification with id 0.
            mNManager.Cancel(0);

        }

        /// <summary>
        /// Guarded by IsAllDataLoaded and IsLoadingMore, so scroll-end events while a request is
        /// in flight are ignored.
        /// </summary>
        private async void Adapter_OnScrollEnded()
        {
            if (!IsAllDataLoaded && !IsLoadingMore)
            {
                IsLoadingMore = true;
                // The next page is derived from the item count; for example, 20 items with PerPage
                // 10 gives page 3. This assumes every earlier page was full.
                Page = (listMessages?.Count ?? 0) / PerPage;
                Page++;

                // نمایش چرخ در پایین لیست
                progressLoadMore.Visibility = ViewStates.Visible;

                // درخواست دریافت پیام های سینک نشده
                try
                {
                    await InitRequestsAsync();
                }
                finally
                {
                    IsLoadingMore = false;
                }

                // مخفی کردن چرخ در پایین لیست
                progressLoadMore.Visibility = ViewStates.Gone;

            }
        }
        #endregion

        #region ========== Main Methods...

        /// <summary>
        /// رفتن به حالت آفلاین
        /// </summary>
        public void GotToOffLineMode()
        {
            // لغو درخواست های در حال انجام
            BrimevelApp.Instance.CancelPendingRequests();

            // نمایش فرم
            Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, hasData: false);
        }

        #endregion


        #region ========== Methods...

        public override void BRIMEVELFragmentResume()
        {
            base.BRIMEVELFragmentResume();
            // بارگیری پیام جدید همیشه از پایین لیست
            Page = 1;
            IsAllDataLoaded = false;

            InitRequestsAsync().GetAwaiter();
        }


        public override void ReloadData()
        {
            base.ReloadData();
            // بارگیری پیام جدید همیشه از پایین لیست
            Page = 1;
            IsAllDataLoaded = false;

            InitRequestsAsync().GetAwaiter();
        }

        #endregion
    }
}
