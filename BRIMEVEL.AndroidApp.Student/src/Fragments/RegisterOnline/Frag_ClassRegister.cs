/*
 * Runs the class-registration screen, with two tabs, current classes and reserved classes, that
 * share one RecyclerView. After the view exists, OnViewCreated finds the widgets, marks the
 * current tab and fetches the current-class list. Each tab tap flips the two indicator bars and
 * fetches its list again from the server, replacing the adapter when data arrives. A read-more tap
 * on a current class opens Frag_ClassInformation, whose pay event is passed on as this fragment's
 * OnPay. The back button only raises OnBackClick, leaving navigation to the subscriber.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Java.Time.Format;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.OnlineRegister;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


using Style = Android.SweetAlerts.InteractiveAlertStyle;
namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    public class Frag_ClassRegister : BRIMEVELFragment
    {
        /// <summary>
        /// Holds the most recent current-class list. It is reassigned on every fetch, and a new
        /// adapter is built from it.
        /// </summary>
        List<OnlineRegisterCurentClassModel> Model;

        List<OnlineRegisterReserveClassModel> ReserveModel;

        public delegate void OnBackClickEvent();
        public delegate void OnOkClickEvent();
        public delegate void OnPayEvent(PaymentListModel paymodel);
        public event OnBackClickEvent OnBackClick;
        public event OnPayEvent OnPay;
        RecyclerView rv_main;
        /// <summary>
        /// Indicator bars for the two tabs. Exactly one is set Visible and the other Invisible, so
        /// the layout does not shift.
        /// </summary>
        public View bar_curent, bar_reserve;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.frag_classes_online_school, container, false);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitWidget();
            bar_curent.Visibility = ViewStates.Visible;
            bar_reserve.Visibility = ViewStates.Invisible;  
            GetDataAsync();
        }

        #region Load Data
        /// <summary>
        /// An async void method that callers fire and forget. Every failure is caught here and
        /// shown as an error alert, so nothing escapes to the caller.
        /// </summary>
        async void GetDataAsync()
        {
            try
            {
            var api = string.Format(AppConstant.GetOnlineRegisterClassList);

            var result = await HttpClientHelper.RequestWebApiAsync(Activity, api, RequestTypes.GetData, null, null, false);
            if (result.Success)
            {
                // A null deserialization result shows the no-class alert. A non-null list, even
                // one with zero entries, goes on to initview and shows an empty list.
                Model = JsonConvert.DeserializeObject<List<OnlineRegisterCurentClassModel>>(result.Content);
                if (Model == null)
                {
                    Utils.ShowAlert(Activity, GetString(Resource.String.noClassForRegister), Style.Error, () =>
                    {
                    });
                }
                else
                {
                    initview();
                }

            }
            else
            {
                // On a failed request the message from the helper's result is shown, and the
                // RecyclerView keeps whatever adapter it had.
                Utils.ShowAlert(Activity, result.Message, Style.Error, () =>
                {
                });
            }
            }
            catch (Exception ex)
            {
                // Any exception, including one from deserialization or initview, surfaces only as
                // its message in an error alert.
                Utils.ShowAlert(Activity, ex.Message, Style.Error, () =>
                {
                });
            }
        }
        /// <summary>
        /// Mirrors GetDataAsync for reserved classes, storing the list in ReserveModel and showing
        /// it through initviewReserve.
        /// </summary>
        async void GetReserveDataAsync()
        {
            try
            {
            var api = string.Format(AppConstant.GetOnlineRegisterReserveClassList);

            var result = await HttpClientHelper.RequestWebApiAsync(Activity, api, RequestTypes.GetData, null, null, false);
            if (result.Success)
            {
                ReserveModel = JsonConvert.DeserializeObject<List<OnlineRegisterReserveClassModel>>(result.Content);
                if (ReserveModel == null)
                {
                    // A null reserve list reuses the same no-class message as the current-class
                    // tab.
                    Utils.ShowAlert(Activity, GetString(Resource.String.noClassForRegister), Style.Error, () =>
                    {
                    });
                }
                else
                {
                    initviewReserve();
                }

            }
            else
            {
                Utils.ShowAlert(Activity, result.Message, Style.Error, () =>
                {
                });
            }
            }
            catch (Exception ex)
            {
                Utils.ShowAlert(Activity, ex.Message, Style.Error, () =>
                {
                });
            }
        }

        private void initviewReserve()
        {
            // A new adapter replaces the one from the other tab or from an earlier fetch. Handlers
            // attached to the old adapter are no longer reached.
            ReserveClassAdapter adapter = new(Activity, ReserveModel);
            rv_main.SetAdapter(adapter);
            adapter.OnPayClick += (paymodel) => {
            };
        }
        #endregion
        #region Init Widget
        private void InitWidget()
        {
            // View here is the fragment's root. It is non-null because this runs from
            // OnViewCreated, after OnCreateView returned the inflated layout.
            bar_curent = View.FindViewById<View>(Resource.Id.bar_curnt);
            bar_reserve = View.FindViewById<View>(Resource.Id.bar_reserve);
            Button btn_back = View.FindViewById<Button>(Resource.Id.btn_back);
            btn_back.Click += (a, c) => {
                OnBackClick?.Invoke();
            };
            TextView Btn_curnt = View.FindViewById<TextView>(Resource.Id.Btn_curnt);
            Btn_curnt.Click += Btn_curent_Click;
            TextView Btn_reserve = View.FindViewById<TextView>(Resource.Id.Btn_reserve);
            Btn_reserve.Click += Btn_reserve_Click; ;

            Typeface face = FontSystem.Get_iran_sans(Activity);

            rv_main = View.FindViewById<RecyclerView>(Resource.Id.rv_main);
            rv_main.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            // The fixed-size flag is set once. Later adapter swaps reuse the same layout manager
            // and flag.
            rv_main.HasFixedSize = true;
        }

        /// <summary>
        /// The tab bars switch at once, but the list changes only when the reserve request
        /// completes. Until then the previous tab's items stay on screen.
        /// </summary>
        private async void Btn_reserve_Click(object sender, EventArgs e)
        {
            bar_curent.Visibility = ViewStates.Invisible;
            bar_reserve.Visibility = ViewStates.Visible;
            GetReserveDataAsync();

        }

        private async void Btn_curent_Click(object sender, EventArgs e)
        {
            bar_curent.Visibility = ViewStates.Visible;
            bar_reserve.Visibility = ViewStates.Invisible;
            // Returning to the current tab always fetches from the server again instead of reusing
            // the cached Model.
            GetDataAsync();
        }
        #endregion

        #region initview
        private void initview()
        {
            CurentClassesAdapter adapter = new(Activity, Model);
            rv_main.SetAdapter(adapter);
            adapter.ReadMoreClicked += Adapter_ReadMoreClicked;
        }

        /// <summary>
        /// Opens the detail dialog for the tapped class and passes its pay request up to this
        /// fragment's subscribers.
        /// </summary>
        private void Adapter_ReadMoreClicked(OnlineRegisterCurentClassModel model)
        {
            var fragmanager = Activity.SupportFragmentManager.BeginTransaction();
            // Instance stores the model in Frag_ClassInformation's static field. The dialog shows
            // that class when it builds its view.
            Frag_ClassInformation frg = Frag_ClassInformation.Instance(model);
            // Show schedules the dialog through the transaction. Attaching the handler on the next
            // line still comes before the user can tap pay.
            frg.Show(fragmanager, "tag222");
            frg.OnPayClick += (paymodel) =>
            {
                // Forwards the same PaymentListModel object unchanged.
                OnPay?.Invoke(paymodel);
            };

        }
        #endregion
    }

}
