/*
 * Shows a class registration's payment summary and submits the registration. On start it posts the
 * class id and discount code to the server, keeps the returned key/value parameters in Items with
 * each value saved as FirstValue, and builds ShowList display rows from them for a RecyclerView
 * adapter. The wallet and pack checkboxes rewrite the price entries in both lists in place, so the
 * Items posted on submit carry the user's choices. The submit reply either shows a success dialog
 * that leads to another screen or gives a URI opened with a view intent. A reload keeps any
 * checked wallet or pack.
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
using BRIMEVEL.AndroidApp.Student.Models.Student;
using Newtonsoft.Json;
using Android.SweetAlerts;
using static BRIMEVEL.AndroidApp.Student.Helpers.AppConstant;
using Extentions = BRIMEVEL.AndroidApp.Student.Helpers.Extentions;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    [IntentFilter(new[] { Intent.ActionView},
            Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
            DataScheme = "brimevel",
            DataHost = "Ir.quasator.student",
            DataPathPrefix = "/RegisterClassPaymentActivity")]
    public partial class RegisterClassPaymentActivity : BaseActivity
    {
        // TAG is the prefix of the two intent extra keys below and is also the request value sent
        // with the submitted model.
        public static string TAG = "BRIMEVEL.AndroidApp.Student.Screens.RegisterClassPaymentActivity";
        public static string CLASS_ID = TAG + ".CLASS_ID";
        public static string CLASS_TITLE = TAG + ".CLASS_TITLE";

        #region wget
        RecyclerView rvMain;
        ProgressBar progressbar;
        ViewGroup mainForm;
        Button btnSubmit;
        #endregion

        // Read from the CLASS_ID extra, so it is 0 when the extra is missing; sent to the server
        // as text.
        long ClassId;
        // Starts empty, so the first load sends an empty DiscountCode; it changes only through the
        // discount input dialog.
        string discountCode = "";
        const string DISCOUNT_CODE_PRICE = "DiscountCodePrice";
        const string WALLET = "WALLET";
        const string CAN_REGISTER_TO_CLASS = "CanRegisterToClass";
        const string BED_PRICE = "BedPrice";
        const string IsFreeRegister = "IsFreeRegister";

        // The server's parameter list. The handlers rewrite its Value entries in place, and the
        // whole list is serialized and posted on submit, so it holds the state the server
        // receives.
        List<RegisterOnlineParametersModel> Items;
        // Display rows rebuilt from Items by InitViews. Price values are copied here separately,
        // so every handler updates both lists. It starts empty, so the first InitViews finds no
        // earlier wallet or pack state.
        List<TitleValueModel> ShowList = new();
        TitleValueAdapter adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_register_class_payment);

            // The class title reaches the base class under ACTIVITY_TITLE in a new bundle passed
            // to base.OnCreate in place of savedInstanceState.
            Bundle safeBundle = new Bundle();
            safeBundle.PutString(ACTIVITY_TITLE, Intent.GetStringExtra(CLASS_TITLE));
            ClassId = Intent.GetLongExtra(CLASS_ID, 0);
            base.OnCreate(safeBundle);

            InitWidget();
            // InitRequestsAsync is async void, so it returns at its first await and
            // ShowPaymentResult runs before the parameters arrive.
            InitRequestsAsync();
            ShowPaymentResult();
        }

        void InitWidget()
        {
            mainForm = FindViewById<ViewGroup>(Resource.Id.mainForm);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rv_main);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvMain.HasFixedSize = true;

            progressbar = FindViewById<ProgressBar>(Resource.Id.progress_bar);
            btnSubmit = FindViewById<Button>(Resource.Id.btn_submit);
            btnSubmit.Click += BtnSubmit_Click;

            var tf = FontSystem.Get_iran_sans(this);
            btnSubmit.Typeface = tf;
        }

        // Cancels requests in flight and calls ShowHideViewWithAnimation with false, the opposite
        // of the true call InitViews makes after a load.
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressbar, false);
        }

        // Reloads on reconnect; InitViews then reapplies a checked wallet or pack.
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }

        // Handles three kinds of failure. A transport failure shows the raw content. A false
        // Result shows the server message and closes the screen. A CanRegisterToClass value other
        // than "true" either closes the screen or leaves for MainActivity.
        async void InitRequestsAsync()
        {
            var safeFormData = new Dictionary<string, string>
            {
                { "ClassId", ClassId + "" },
                { "DiscountCode", discountCode }
            };
            var safeResult = await HttpClientHelper.GetApiDataRequestAsync(this, AppConstant.GetRegisterOnline, safeFormData);
            if (safeResult.Success)
            {
                var safeRegisterClass = JsonConvert.DeserializeObject<RegisterOnlineModel>(safeResult.Content);
                if (safeRegisterClass.Result)
                {
                    var registerOnlineParameterModel = safeRegisterClass.Object.ToList();
                    // SingleOrDefault throws if the key appears more than once. The value is
                    // lowercased before comparing, so "True" also passes.
                    var registerOnlineParameters = registerOnlineParameterModel.SingleOrDefault(x => x.Key == CAN_REGISTER_TO_CLASS);

                    if (registerOnlineParameters != null && registerOnlineParameters.Value.ToLower() == "true")
                    {
                        // Saves each loaded Value as FirstValue before any handler changes it.
                        // Unchecking the wallet restores WALLET, WALLET_CHARGE and BED_PRICE from
                        // these, and every reload resets this baseline to the new server values.
                        registerOnlineParameterModel.ForEach(x => x.FirstValue = x.Value);
                        Items = registerOnlineParameterModel;
                        InitViews();
                    }
                    else
                    {
                        // Items is null or empty only before the first successful load, so a
                        // refusal on opening closes the screen. After data was shown, for example
                        // on a reload with a discount code, it publishes CLOSE_CLASS and opens
                        // MainActivity 250 ms later.
                        if (Items == null || Items.Count == 0)
                        {
                            Utils.ShowAlert(this, GetString(Resource.String.there_is_no_class_to_register), InteractiveAlertStyle.Error, dismissAction: () =>
                            {
                                Finish();
                            });
                        }
                        else
                        {
                            eventBus.PublishEvent(EventBusHelper.CLOSE_CLASS, this);
                            new Handler().PostDelayed(() =>
                            {
                                StartActivity(new Intent(this, typeof(MainActivity)));
                            }, 250);
                        }
                    }
                }
                else
                {
                    Utils.ShowAlert(this, safeRegisterClass.Message, InteractiveAlertStyle.Error, dismissAction: () =>
                    {
                        Finish();
                    });
                }
            }
            else
            {
                // The screen stays open with no data and is not finished.
                SimpleDialog.ShowMessageResult(this, GetString(Resource.String.system_message), safeResult.Content, InteractiveAlertStyle.Error);
            }
        }

        // Captures the wallet and pack rows of the previous ShowList before rebuilding. The new
        // rows take CheckedBoxValue from the server items, so without this a reload would lose the
        // user's checked state.
        void InitViews()
        {
            var walletModel = ShowList.SingleOrDefault(x => x.Key == WALLET);
            var packModel = ShowList.SingleOrDefault(x => x.Key == "PackPriceText" && x.CheckedBoxValue);

            // A row is kept when it is flagged ShowInList, carries a checkbox, or is WALLET, which
            // always gets a checkbox. Only the DiscountCodePrice row gets a button, labelled with
            // the apply string.
            ShowList = Items
                .Where(x => x.ShowInList || x.Key == WALLET || x.CheckedBoxVisible)
                .OrderBy(x => x.Order)
                .Select(x => new TitleValueModel
                {
                    Title = x.Title,
                    Value = x.Value,
                    Key = x.Key,
                    ButtonVisible = x.Key == DISCOUNT_CODE_PRICE,
                    CheckedBoxVisible = x.Key == WALLET || x.CheckedBoxVisible,
                    ButtonText = x.Key == DISCOUNT_CODE_PRICE ? GetString(Resource.String.apply) : "",
                    CheckedBoxValue = x.CheckedBoxValue,
                }).ToList();

            // Each load creates a new adapter and attaches the three handlers to it; SetAdapter
            // replaces the previous one.
            adapter = new TitleValueAdapter(this, ShowList);
            var resId = Resource.Animation.layout_animation_from_bottom_fast;
            var resAnimation = AnimationUtils.LoadAnimation(this, resId);
            rvMain.LayoutAnimation = new LayoutAnimationController(resAnimation);
            rvMain.SetAdapter(adapter);
            adapter.OnBtnItemClick += Adapter_OnBtnItemClick;
            adapter.OnWalletCheckedChanged += Adapter_OnWalletCheckedChanged;
            adapter.OnPackCheckedChanged += Adapter_OnPackCheckedChanged;

            // Reapplies the checked states once the handlers exist, wallet first and then pack;
            // each call recomputes PayablePrice from the new Items.
            if (walletModel != null && walletModel.CheckedBoxValue)
            {
                Adapter_OnWalletCheckedChanged(true);
            }

            if (packModel != null && packModel.CheckedBoxValue)
            {
                Adapter_OnPackCheckedChanged(true);
            }

            Utils.ShowHideViewWithAnimation(mainForm, progressbar, true);
        }

        // Adds or removes the pack price on the payable amount. When checking, it starts from the
        // current BED_PRICE, which may already be reduced by the wallet; when unchecking, a checked
        // wallet is applied again without the pack (BED_PRICE may include it), else PayablePrice
        // is the current BED_PRICE.
        void Adapter_OnPackCheckedChanged(bool @checked)
        {
            // Single throws if PackPrice, BedPrice, UnitPrice, UsePack or PayablePrice is missing
            // or repeated, and long.Parse throws on a non-numeric value.
            var packPrice = long.Parse(Items.Single(x => x.Key == "PackPrice").Value);
            var bedPrice = long.Parse(Items.Single(x => x.Key == BED_PRICE).Value);

            ShowList.Single(x => x.Key == "PackPriceText").CheckedBoxValue = @checked;
            // UsePack is the flag the server receives on submit; the row's CheckedBoxValue only
            // drives the display.
            Items.Single(x => x.Key == "UsePack").Value = @checked ? "1" : "0";
            if (@checked)
            {
                var unitPrice = Items.Single(x => x.Key == "UnitPrice").Value;
                // Example: BedPrice 500000 and PackPrice 100000 give a payable 600000. If the
                // wallet had already reduced BedPrice to 300000, the result is 400000, and the
                // wallet entries are not recomputed.
                bedPrice += packPrice;

                var temp = bedPrice.ToPersianPrice(unitPrice, GetString(Resource.String.rial));
                Items.Single(x => x.Key == "PayablePrice").Value = temp;
                ShowList.Single(x => x.Key == "PayablePrice").Value = temp;
            }
            else if (ShowList.SingleOrDefault(x => x.Key == WALLET)?.CheckedBoxValue == true)
            {
                // Unchecking restores BedPrice from FirstValue. Checking again subtracts the
                // wallet from that base while the pack row is already unchecked, so the pack
                // leaves the total.
                Adapter_OnWalletCheckedChanged(false);
                Adapter_OnWalletCheckedChanged(true);
            }
            else
            {
                var unitPrice = Items.Single(x => x.Key == "UnitPrice").Value;
                var temp = bedPrice.ToPersianPrice(unitPrice, GetString(Resource.String.rial));
                Items.Single(x => x.Key == "PayablePrice").Value = temp;
                ShowList.Single(x => x.Key == "PayablePrice").Value = temp;
            }

            // Posts the refresh 110 ms later instead of running it inside the checkbox callback
            // that called this handler.
            rvMain.PostDelayed(adapter.NotifyDataSetChanged, 110);
        }

        // Subtracts the wallet balance in WALLET_CHARGE from BedPrice plus any checked pack. It
        // starts from the current Values, so a second check without an uncheck in between
        // subtracts from what the last call left. The pack handler therefore unchecks before
        // checking again.
        void Adapter_OnWalletCheckedChanged(bool @checked)
        {
            var payablePrice = long.Parse(Items.Single(x => x.Key == "WALLET_CHARGE").Value);
            var packPrice = 0L;
            if (ShowList.SingleOrDefault(x => x.Key == "PackPriceText")?.CheckedBoxValue == true)
            {
                packPrice = long.Parse(Items.SingleOrDefault(x => x.Key == "PackPrice")?.Value ?? "0");
            }

            ShowList.Single(x => x.Key == WALLET).CheckedBoxValue = @checked;
            Items.Single(x => x.Key == "UseWallet").Value = @checked ? "1" : "0";
            var unitPrice = Items.Single(x => x.Key == "UnitPrice").Value;

            if (@checked)
            {
                var bedPrice = long.Parse(Items.Single(x => x.Key == BED_PRICE).Value);
                bedPrice += packPrice;
                // Example: BedPrice 500000, pack 100000 and WALLET_CHARGE 200000 give a base of
                // 600000, a payable 400000 and 0 left in the wallet. With WALLET_CHARGE 800000 the
                // payable is 0 and 200000 is left.
                var subPayablePrice = bedPrice - payablePrice < 0 ? 0 : bedPrice - payablePrice;
                payablePrice = bedPrice >= payablePrice ? 0 : payablePrice - bedPrice;

                Items.Single(x => x.Key == "WALLET_CHARGE").Value = payablePrice + "";
                Items.Single(x => x.Key == WALLET).Value = payablePrice.ToString().ToPersianNumber();
                ShowList.Single(x => x.Key == WALLET).Value = payablePrice.ToPersianPrice(unitPrice);

                // BedPrice now holds the amount after the wallet, pack included. This is why the
                // pack handler, on unchecking with the wallet checked, reapplies the wallet
                // instead of subtracting the pack.
                Items.Single(x => x.Key == BED_PRICE).Value = subPayablePrice + "";
                var tempPrice = subPayablePrice.ToPersianPrice(unitPrice, GetString(Resource.String.rial));
                Items.Single(x => x.Key == "PayablePrice").Value = tempPrice;
                ShowList.Single(x => x.Key == "PayablePrice").Value = tempPrice;
            }
            else
            {
                Items.Single(x => x.Key == "WALLET_CHARGE").Value = Items.Single(x => x.Key == "WALLET_CHARGE").FirstValue;
                Items.Single(x => x.Key == WALLET).Value = Items.Single(x => x.Key == WALLET).FirstValue;
                ShowList.Single(x => x.Key == WALLET).Value = Items.Single(x => x.Key == WALLET).FirstValue;

                // BedPrice returns to its loaded value, which excludes the pack; the pack is added
                // back only into PayablePrice.
                var bedPrice = long.Parse(Items.Single(x => x.Key == BED_PRICE).FirstValue);
                Items.Single(x => x.Key == BED_PRICE).Value = bedPrice + "";

                var subPayablePrice = bedPrice + packPrice;
                var tempPrice = subPayablePrice.ToPersianPrice(unitPrice, GetString(Resource.String.rial));
                Items.Single(x => x.Key == "PayablePrice").Value = tempPrice;
                ShowList.Single(x => x.Key == "PayablePrice").Value = tempPrice;
            }

            rvMain.PostDelayed(adapter.NotifyDataSetChanged, 110);
        }

        void Adapter_OnBtnItemClick(TitleValueModel model)
        {
            if (model.Key == DISCOUNT_CODE_PRICE)
            {
                InputAlerts.With(this).ShowDiscountInput((inputText) =>
                {
                    // A new code is accepted when none is applied yet or the new input is
                    // non-empty. Once a code is applied, an empty entry is ignored, so the code
                    // can be replaced but not cleared here. The reload sends the code, and the
                    // server returns recomputed entries.
                    if (string.IsNullOrEmpty(discountCode) || (!string.IsNullOrEmpty(inputText)))
                    {
                        discountCode = inputText;
                        InitRequestsAsync();
                    }
                });
            }
        }

        // Posts all of Items as a JSON string along with TAG. The alert or view intent is issued
        // inside the using block, so the progress dialog stays open until then. A failed request
        // shows no message here.
        async void BtnSubmit_Click(object sender, EventArgs e)
        {
            using (var progressDialog = Utils.Alert.ProgressDialog(this))
            {
                var safeData = new { model = JsonConvert.SerializeObject(Items), request = TAG };
                var safeResult = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.SetRegisterOnline, RequestTypes.SendDataByDynamic, safeData, null);
                if (safeResult.Success)
                {
                    var resultObject = JsonConvert.DeserializeObject<DataBaseResult>(safeResult.Content);
                    if (resultObject.Result)
                    {
                        // ResultID 110 shows the success dialog with the server message. Any other
                        // ID with a true Result treats Message as a URI to open.
                        if ((int)resultObject.ResultID == 110)
                        {
                            SuccessAction(resultObject.Message);
                        }
                        else
                        {
                            // Appends the current Unix time in seconds as a timestamp query
                            // parameter, so each opened URI differs.
                            var uri = Android.Net.Uri.Parse(resultObject.Message).BuildUpon().AppendQueryParameter("timestamp", DateTimeOffset.Now.ToUnixTimeSeconds().ToString()).Build();
                            var view = new Intent(Intent.ActionView, uri);
                            StartActivity(view);
                        }
                    }
                    else
                    {
                        Utils.ShowAlert(this, resultObject.Message, InteractiveAlertStyle.Error);
                    }
                }
            }
        }

        // Sends the same request as the submit button but with the short class name as the request
        // value. It closes the progress dialog before handling the reply and opens the URI without
        // a timestamp.
        async void ShowPaymentPage()
        {
            Models.Result safeResult;
            using (var progressDialog = Utils.Alert.ProgressDialog(this))
            {
                var safeData = new { model = JsonConvert.SerializeObject(Items), request = nameof(RegisterClassPaymentActivity) };
                safeResult = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.SetRegisterOnline, RequestTypes.SendDataByDynamic, safeData, null);
            }
            if (safeResult.Success)
            {
                var resultObject = JsonConvert.DeserializeObject<DataBaseResult>(safeResult.Content);
                if (resultObject.Result)
                {
                    if ((int)resultObject.ResultID == 110)
                    {
                        SuccessAction(resultObject.Message);
                    }
                    else
                    {
                        var uri = Android.Net.Uri.Parse(resultObject.Message);
                        var view = new Intent(Intent.ActionView, uri);
                        StartActivity(view);
                    }
                }
                else
                {
                    Utils.ShowAlert(this, resultObject.Message, InteractiveAlertStyle.Error);
                }
            }
        }

        // Adds a line break to the message, and the two_step_login_info text when title is null or
        // empty. Confirm leads to WeeklyActivity and cancel to MainActivity.
        void SuccessAction(string resultText, string title = null)
        {
            var actionConfirm = GetAlertConfirmButton();
            var actionCancel = GetAlertCancelButton();

            resultText += "\r\n";
            if (string.IsNullOrEmpty(title))
            {
                resultText += GetString(Resource.String.two_step_login_info);
            }

            Utils.Alert.ShowAlert(this, GetString(Resource.String.transaction_successful), resultText, InteractiveAlertStyle.Success, actionConfirm, actionCancel, null);
        }

        // Each button starts its screen with NewTask and ClearTop and finishes this activity, so
        // this screen is closed whichever button is pressed.
        InteractiveActionButton GetAlertCancelButton()
        {
            return new InteractiveActionButton
            {
                Title = GetString(Resource.String.close),
                Action = () =>
                {
                    var safeIntent = new Intent(this, typeof(MainActivity));
                    safeIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(safeIntent);
                    Finish();
                    return true;
                }
            };
        }

        InteractiveActionButton GetAlertConfirmButton()
        {
            return new InteractiveActionButton
            {
                Title = GetString(Resource.String.confirming),
                Action = () =>
                {
                    var safeIntent = new Intent(this, typeof(WeeklyActivity));
                    safeIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(safeIntent);
                    Finish();
                    return true;
                }
            };
        }
    }
}
