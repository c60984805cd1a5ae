/*
 * Shows the student's roll call records fetched from the web API. The view is inflated with its
 * toolbar and info widgets hidden, and InitWidget binds the widgets and sets the layout manager
 * once. InitRequestsAsync runs on view creation, resume and reload: it checks access, resets the
 * list, requests the records and passes them to InitView. InitView reverses the fetched order and
 * attaches a new RollcallAdapter with an entry animation. The listRollcall field is rebuilt from
 * scratch on every request and is the list the adapter displays.
 */
using System.Collections.Generic;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Rollcall;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Android.Net;
using System;
using Android.Graphics;
using System.Net.Http;
using Java.Lang;
using System.Text;
using System.Net.Http.Headers;
using Android.App;
using System.Linq;
using Android.SweetAlerts;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class PresenceAbsenceFragment : BRIMEVELFragment
    {
        #region ========== Fields...

        private View mainForm;
        private ProgressBar progressBar;
        /// <summary>
        /// Null before the first request; a non-null value tells InitRequestsAsync that an adapter
        /// may be showing and must be cleared.
        /// </summary>
        private List<Rollcall> listRollcall;

        // ساخت لیست آدابتر
        private RecyclerView rvRollcall;

        private WelnenexTextView noDataForm;
        #endregion


        #region ========== Properities...

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Hides the toolbar, tVInfo and iVInfo, leaving only the list area and its loading and
        /// empty states on this screen.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_rollcall, container, false);

            var toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbarLayout);
            if (toolbar != null)
                toolbar.Visibility = ViewStates.Gone;

            var tVInfo = view.FindViewById<TextView>(Resource.Id.tVInfo);
            tVInfo.Visibility = ViewStates.Gone;

            view.FindViewById(Resource.Id.iVInfo).Visibility = ViewStates.Gone;

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitWidget();

            InitRequestsAsync();
        }
        #endregion

        #region ========== Initial Methods...

        /// <summary>
        /// The layout manager is set here only once, so InitView only has to swap adapters on later
        /// loads.
        /// </summary>
        private void InitWidget()
        {
            noDataForm = View.FindViewById<WelnenexTextView>(Resource.Id.noDataForm);
            mainForm = View.FindViewById(Resource.Id.mainForm);
            progressBar = View.FindViewById<ProgressBar>(Resource.Id.progressBar);
            rvRollcall = View.FindViewById<RecyclerView>(Resource.Id.rV_Rollcall);


            //LayoutManager
            rvRollcall.SetLayoutManager(new LinearLayoutManager(Context)
            {
                Orientation = LinearLayoutManager.Vertical,
                ReverseLayout = false,
            });
            rvRollcall.HasFixedSize = true;
        }

        /// <summary>
        /// Declared async void like the other entry points, so callers cannot await it or observe
        /// its exceptions.
        /// </summary>
        private async void InitRequestsAsync()
        {
            // اگر به این بخش برای این قسمت دسترسی ندارند
            var result = AccessPageHelper.CanOpen(Context, nameof(PresenceAbsenceFragment));
            // When access is denied, the error alert and the empty form are shown and no request
            // is sent.
            if (!result.Success)
            {
                Utils.ShowAlert(Activity, Resources.GetString(Resource.String.Error), result.Message, InteractiveAlertStyle.Error, null);
                Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hasData: true);
                return;
            }

            // طی کردن وضعیت
            // نمایش فرم
            if (listRollcall != null)
            {
                // تنظیم  udapter Null
                rvRollcall.SetAdapter(null);
                // Makes the empty form transparent and shows the progress bar again while the new
                // request runs.
                noDataForm.Alpha = 0;
                progressBar.Alpha = 1;
                progressBar.Visibility = ViewStates.Visible;
                Utils.ShowHideViewWithAnimation(mainForm, progressBar, hasData: false);
            }

            // فعلا به صورت نا همزمان-شبکه از دریافت اطلاعات سایر ماه ها خودداری می کنیم
            listRollcall = new List<Rollcall>();

            // The request path is AppConstant.GET_PRESENCE followed by the literal "0".
            // listRollcall was just replaced by an empty list, so the results of this call start
            // from nothing.
            var response = await HttpClientHelper.RequestWebApiAsync(Context, AppConstant.GET_PRESENCE + 0.ToString(), RequestTypes.GetData, null, null, true, false, false);
            // The await may finish after the fragment is detached or its view is destroyed; the
            // result is dropped then, because the widgets can no longer be used.
            if (Context == null || View == null)
            {
                return;
            }

            if (response.Success)
            {
                var jsonResult = response.Content;
                // Deserialized into an array and copied item by item into listRollcall, which
                // InitView later reorders.
                Rollcall[] resultMain = JsonConvert.DeserializeObject<Rollcall[]>(jsonResult);

                // اضافه کردن افزودن ایتم های مدل به لیست آدپتر
                foreach (var item in resultMain)
                    listRollcall.Add(item);

                // An empty array shows the empty form instead of a blank list.
                if (listRollcall.Count > 0)
                {
                    //ست کردن آدپتر و لیست و ایتم
                    InitView();
                }
                else
                {
                    Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hasData: true);
                }
            }
            else if (!response.Online)
            {
                Utils.ToastShow(Context, Resource.String.NotInternet, toastLong: true);
                // When offline, the toast is shown and mainForm, found again through a new lookup,
                // is shown with hasData true.
                Utils.ShowHideViewWithAnimation(View.FindViewById(Resource.Id.mainForm), progressBar, hasData: true);
            }
            else
            {
                // When the server is reached but the request fails, the server message is shown
                // and then the empty form.
                Utils.ToastShow(Context, response.Message, toastLong: true);
                Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hasData: true);
            }
        }

        private void InitView()
        {
            // Reverses in place, so server order A, B, C is shown as C, B, A; because the list is
            // rebuilt on each request, the reversal happens once per load.
            if (listRollcall != null)
                listRollcall.Reverse();

            // A new adapter is made on each load, using the activity_presence_absence_item row
            // layout.
            var adapter = new RollcallAdapter(Context, listRollcall, Resource.Layout.activity_presence_absence_item);

            // پخش انیمیشن برای لیست
            Animation animation = AnimationUtils.LoadAnimation(Context, Resource.Animation.VerInitFromTop);
            // The animation is attached before SetAdapter so that it plays when the new rows are
            // laid out.
            rvRollcall.LayoutAnimation = new LayoutAnimationController(animation);

            rvRollcall.SetAdapter(adapter);

            // نمایش فرم
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, hasData: true);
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
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, hasData: false);
        }
        #endregion

        #region ========== Methods...


        /// <summary>
        /// Every resume fetches the records again and replaces whatever was shown.
        /// </summary>
        public override void BRIMEVELFragmentResume()
        {
            base.BRIMEVELFragmentResume();
            // ست کردن مجدد اطلاعات
            // برای این قسمت که چند بار به این قسمت برمی گردیم اطلاعات عوض می شود
            InitRequestsAsync();
        }

        /// <summary>
        /// Reload runs the same full request as resume.
        /// </summary>
        public override void ReloadData()
        {
            base.ReloadData();
            // ست کردن مجدد اطلاعات
            // برای این قسمت که چند بار به این قسمت برمی گردیم اطلاعات عوض می شود
            InitRequestsAsync();
        }
        #endregion
    }
}
