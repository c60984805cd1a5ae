/*
 * Lists the student's payable parts fetched from the web API and starts payment for the one that
 * is tapped. Payment opens an external URL returned by the server. The payment outcome comes back
 * to this screen as a deep link whose last path segment is a JSON OperationResult, which
 * ShowPaymentResult shows as an alert. InitWidget must run before InitRequestsAsync, because the
 * request's completion binds the adapter to rv_paypart. The request is repeated when the
 * connection returns, and pending requests are cancelled when going offline.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Helpers.Input;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
        DataHost = "ir.weltavex.student",
        DataPathPrefix = "/PayPartActivity", Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
        DataScheme = "brimevel")]
    public class PayPartActivity : BaseActivity
    {
        AndroidX.RecyclerView.Widget.RecyclerView rv_paypart;
        List<PayPartListModel> list;
        public const int MenuId = 2131361816;
        ProgressBar progressbar;
        ViewGroup mainForm;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before base.OnCreate, and base gets a fresh bundle holding only
            // the title under ACTIVITY_TITLE instead of savedInstanceState.
            SetContentView(Resource.Layout.activity_paypart);
            Bundle sv = new Bundle();
            sv.PutString(ACTIVITY_TITLE, GetString(Resource.String.string_parts));
            base.OnCreate(sv);
            InitWidget();
            // This is fire-and-forget, so OnCreate goes on to ShowPaymentResult before the list
            // has loaded.
            InitRequestsAsync();
            ShowPaymentResult();
        }
        void ShowPaymentResult()
        {
            var uri = Intent.Data;
            // A launch without deep-link data, or from another host, has a null or different host
            // and shows nothing.
            if ((uri?.Host ?? "") == "ir.weltavex.student")
            {
                var path = uri?.PathSegments;
                if ((path?.Count ?? 0) == 2 && path[0] == "PayPartActivity")
                {
                    OperationResult result;
                    try
                    {
                        // Malformed JSON returns quietly, and a literal null deserializes to null
                        // and is also dropped, so no alert appears in either case.
                        result = JsonConvert.DeserializeObject<OperationResult>(path[1]);
                    }
                    catch (JsonException)
                    {
                        return;
                    }
                    if (result == null)
                    {
                        return;
                    }
                    var title = result.Success ? GetString(Resource.String.msg_success) : GetString(Resource.String.msg_error);
                    var alertStyle = result.Success ? InteractiveAlertStyle.Success : InteractiveAlertStyle.Error;
                    Utils.ShowAlert(this, title, result.Message, alertStyle);
                }
            }
        }
        void InitWidget()
        {
            mainForm = FindViewById<ViewGroup>(Resource.Id.mainformLayout);
            progressbar = FindViewById<ProgressBar>(Resource.Id.progressbar);
            rv_paypart = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.rv_paypart);
            rv_paypart.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));

        }
        async void InitRequestsAsync()
        {
            // On failure nothing is shown here and list stays as before. When called again after
            // reconnecting, a success builds a new adapter in place of the old one.
            var result = await HttpClientHelper.RequestWebApiAsync(this, gherandeServices.TanyHafezeh);
            if (result.Success)
            {
                list = JsonConvert.DeserializeObject<List<PayPartListModel>>(result.Content);
                InitView();
            }
        }
        void InitView()
        {
            var adapter = new PayPartAdapter(this, list);
            adapter.OnClicked += Adapter_OnClicked;
            rv_paypart.SetAdapter(adapter);
        }

        async void Adapter_OnClicked(PayPartListModel model)
        {
            if (model.Payable)
            {
                // The price is cast to long, which drops any fraction: 1500.75 is sent as 1500.
                var url = string.Format("Api/Student/SetPayPart/?id={0}&price={1}", model.Id, (long)model.Price);
                var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null, null, true, false);
                if (result.Success)
                {
                    var dbResult = JsonConvert.DeserializeObject<DataBaseResult>(result.Content);
                    if (dbResult.Result)
                    {
                        // On success the server's Message is treated as the payment URL and opened
                        // with a view intent. Otherwise the same Message is shown as the error
                        // text.
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(dbResult.Message));
                        this.StartActivity(intent);
                    }
                    else
                    {
                        Utils.ShowAlert(this, dbResult.Message, InteractiveAlertStyle.Error);
                    }
                }
            }
            else
            {
                // Unpayable parts never reach the server. The model's own Payable_message explains
                // why.
                Utils.ShowAlert(this, $"{model.Payable_message}", InteractiveAlertStyle.Error);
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
    }
}
