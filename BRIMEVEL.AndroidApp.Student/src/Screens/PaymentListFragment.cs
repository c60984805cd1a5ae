/*
 * Shows the student's payments as a list fetched from Api/Student/Payments in one request, with no
 * paging. After the view is created, and again on resume or reload, InitRequestsAsync checks page
 * access and clears any earlier adapter. It then sends the request and either builds the list
 * through InitViews or shows the empty form, a toast or the offline state. The paymentList field
 * is shared between the request and InitViews, and a non-null value means a load has already
 * happened.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using AndroidX.AppCompat.Widget;
using Android.Content.PM;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using Java.Lang;
using System;
using System.Net.Http.Headers;
using Android.SweetAlerts;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class PaymentListFragment : BRIMEVELFragment
    {
        #region ========== Fields...
        /// <summary>
        /// Null until the first successful response; each later response replaces it completely.
        /// </summary>
        private List<PaymentListModel> paymentList;

        private RecyclerView paymentListRecycler;

        private ProgressBar progressBar;

        private WelnenexTextView noDataForm;
        #endregion

        #region ========== Constructor...

        public PaymentListFragment() { }
        #endregion

        #region ========== Properities...

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Inflates payment_list and hides the toolbar inside it when one is present.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.payment_list, container, false);
            var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarLayout);
            if (toolbar != null)
                toolbar.Visibility = ViewStates.Gone;

            return view;
        }

        /// <summary>
        /// InitWidget must run first because InitRequestsAsync reads the widget fields it fills.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            InitWidget();
            InitRequestsAsync();
        }
        #endregion

        #region ========== Initial Methods...

        private void InitWidget()
        {
            noDataForm = View.FindViewById<WelnenexTextView>(Resource.Id.noDataForm);
            progressBar = View.FindViewById<ProgressBar>(Resource.Id.progressBar);
            paymentListRecycler = View.FindViewById<RecyclerView>(Resource.Id.paymentListRecycler);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and do not receive its exceptions.
        /// </summary>
        private async void InitRequestsAsync()
        {
            // اگر به این بخش برای این قسمت دسترسی ندارند
            var result = AccessPageHelper.CanOpen(Context, nameof(PaymentListFragment));
            // When access is denied, the error alert and the empty form are shown and no request
            // is sent.
            if (!result.Success)
            {
                Utils.ShowAlert(Activity, Resources.GetString(Resource.String.Error), result.Message, InteractiveAlertStyle.Error, null);
                Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hasData: true);
                return;
            }

            // A previous load left an adapter and a visible list, so both are cleared and the
            // progress bar is restored before fetching again.
            if (paymentList != null)
            {
                // تنظیم  udapter Null
                paymentListRecycler.SetAdapter(null);
                noDataForm.Alpha = 0;
                progressBar.Alpha = 1;
                progressBar.Visibility = ViewStates.Visible;
                Utils.ShowHideViewWithAnimation(paymentListRecycler, progressBar, hasData: false);
            }

            // اجرای ریکوئست
            var response = await HttpClientHelper.RequestWebApiAsync(Context, "Api/Student/Payments", RequestTypes.GetData, null, null, true, false, false);
            // The await may finish after the fragment is detached or its view is destroyed; the
            // result is dropped then, because the widgets can no longer be used.
            if (Context == null || View == null)
            {
                return;
            }

            if (response.Success)
            {
                var jsonResult = response.Content;

                paymentList = JsonConvert.DeserializeObject<List<PaymentListModel>>(jsonResult);
                // An empty JSON array shows the empty form instead of an empty list.
                if (paymentList.Count > 0)
                {
                    InitViews();
                }
                else
                {
                    Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hasData: true);
                }
            }
            else if (!response.Online)
            {
                // With no connection, the list and progress bar are switched to their no-data
                // state and the offline toast is shown.
                Utils.ShowHideViewWithAnimation(paymentListRecycler, progressBar, hasData: false);
                Utils.ToastShow(Context, Resource.String.NotInternet, toastLong: true);
            }
            else
            {
                // When the server is reached but the request fails, only the server message is
                // shown and the widgets stay as they were.
                Utils.ToastShow(Context, response.Message, toastLong: true);
            }
        }

        /// <summary>
        /// Sets a new vertical layout manager on every successful load, together with a new adapter
        /// built over paymentList.
        /// </summary>
        private void InitViews()
        {
            //LayoutManager
            paymentListRecycler.SetLayoutManager(new LinearLayoutManager(Context)
            {
                Orientation = LinearLayoutManager.Vertical,
                ReverseLayout = false,
            });
            paymentListRecycler.HasFixedSize = true;

            var adapter = new PaymentListAdapter(Context, paymentList);

            // ست کردن آدپتر
            paymentListRecycler.SetAdapter(adapter);

            // نمایش فرم
            Utils.ShowHideViewWithAnimation(paymentListRecycler, progressBar, hasData: true);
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
            Utils.ShowHideViewWithAnimation(paymentListRecycler, progressBar, hasData: false);
        }
        #endregion

        #region ========== Methods...

        public override void BRIMEVELFragmentResume()
        {
            base.BRIMEVELFragmentResume();

            // Fetches again each time the fragment resumes, so returning to the screen reloads the
            // payments.
            InitRequestsAsync();
        }

        public override void ReloadData()
        {
            base.ReloadData();
            // Reload runs the same full request as resume.
            InitRequestsAsync();
        }

        #endregion
    }
}
