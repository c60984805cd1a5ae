/*
 * Lists the level-test time slots fetched from the server and hands the user's choice to the
 * parent. After the widgets are set up, OnViewCreated starts the fetch without waiting for it.
 * When the fetch finishes, successfully or not, Initview binds the current list to the
 * RecyclerView. Tapping a free slot raises OnSelectFree with the slot itself. Tapping a paid slot
 * first stores it in the static LevelTestTime, then raises OnPay with its cost and CodedId.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Java.Nio.Channels;
using BRIMEVEL.AndroidApp.Student.Adapters.OnlineRegister;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.OnlineRegister;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


using Style = Android.SweetAlerts.InteractiveAlertStyle;
namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    public class Frag_LevelTestTimes : BRIMEVELFragment
    {
        /// <summary>
        /// Static and shared, it starts as an empty model. Only a paid selection changes it, so
        /// after a free choice it still holds the initial value or an earlier paid slot.
        /// </summary>
        public static LevelTestTimesModel LevelTestTime = new LevelTestTimesModel ();

        public delegate void OnEvent(LevelTestTimesModel item);
        public delegate void OnPayEvent(PaymentListModel PayModel);
        public event OnPayEvent OnPay;
        public event OnEvent OnSelectFree;

        RecyclerView RV_LeveltestTime;

        /// <summary>
        /// Starts as an empty list, so a failed fetch still binds a valid, empty list instead of
        /// null.
        /// </summary>
        List<LevelTestTimesModel> Model = new List<LevelTestTimesModel>();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.frag_leveltest_times, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitWidget();
            // GetAwaiter does not block. The fetch runs up to its first await, and the rest
            // continues when the request completes. Its own try/catch handles errors because the
            // returned task is never observed.
            GetDataFromServerAsync().GetAwaiter();

        }

        private void InitWidget()
        {
            ImageView Img_back = View.FindViewById<ImageView>(Resource.Id.Img_back);
            TextView Txt_level_number = View.FindViewById<TextView>(Resource.Id.Txt_level_number);
            TextView Txt_level_desc = View.FindViewById<TextView>(Resource.Id.Txt_level_desc);

            // Fixed Persian texts for the step description and step number are written in code
            // rather than taken from resources.
            Txt_level_desc.Text = "زمان موردنظر را جهت حضور در آموزشگاه انتخاب کنید" ;
            Txt_level_number.Text = "گام پنجم : آزمون تعیین سطح";

            RV_LeveltestTime = View.FindViewById<RecyclerView>(Resource.Id.RV_leveltest_times);
            RV_LeveltestTime.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            RV_LeveltestTime.HasFixedSize = true;
        }

        private async Task GetDataFromServerAsync()
        {
            try
            {
                var api = string.Format(AppConstant.GetleveltestTimes);

                var result = await HttpClientHelper.RequestWebApiAsync(Activity, api, RequestTypes.GetData, null, null, true);
                if (result.Success)
                {
                    // A successful response replaces the initial empty list with the server's
                    // slots.
                    Model = JsonConvert.DeserializeObject<List<LevelTestTimesModel>>(result.Content);
                }
                else
                {
                    Utils.ShowAlert(Activity, result.Message, Style.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions show a generic server-error toast instead of the exception text, and
                // the exception is sent to ErrorManager's log.
                Utils.ToastShow(Activity, GetString(Resource.String.SeverError), false);
                ErrorManager.AddLog(ex);
            }

            // Outside the try, so the list is bound after success, after a failed response and
            // after an exception. In the last two cases it uses whatever Model already held.
            Initview();
        }

        private void Initview()
        {
            LevelTestTimesAdapter adapter = new LevelTestTimesAdapter(Activity, Model, true);

            var animation = Android.Views.Animations.AnimationUtils.LoadAnimation(Activity, Resource.Animation.layout_animation_recycleview_fall_down);
            RV_LeveltestTime.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(animation);

            RV_LeveltestTime.SetAdapter(adapter);
            adapter.OnItemClick += (ItemModel) =>
            {
                // Free slots skip payment entirely, and the subscriber receives the full item
                // instead of a payment model.
                if (ItemModel.IsFree)
                {
                    OnSelectFree?.Invoke(ItemModel);
                }
                else
                {
                     PaymentListModel payModel = new PaymentListModel();
                     payModel.Price = ItemModel.Cost;
                     payModel.CodedId = ItemModel.CodedId;
                     // Set before OnPay is raised, so a subscriber handling the payment can read
                     // the chosen slot from this static field.
                     LevelTestTime = ItemModel;
                     OnPay?.Invoke(payModel);
                }
            };
        }
    }
}
