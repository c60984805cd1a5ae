/*
 * Loads the bookable times of one extra class for one class and lists them, then books or cancels
 * a time from a row's buttons. InitRequestsAsync builds a GET query from the two ids in the intent
 * and binds the result to a new adapter. The adapter's submit and cancel events both call
 * SendAsync, which posts the row's ids and then reloads the list. Going offline cancels pending
 * requests, and reconnecting loads the list again.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.SweetAlerts;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The bookable times of an extra class (GetExtraclassDetailsBranch): the student books a
    /// time (RegisterExtraclass) or cancels a booking (UnRegisterExtraclass), and the list loads
    /// again.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ExtraclassDetailsActivity : BaseActivity
    {
        /// <summary>
        /// Intent keys the caller uses for the two ids and the screen title.
        /// </summary>
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Student.Screens.ExtraclassDetailsActivity.CLASS_ID";
        public static string EXTRACLASS_ID = "BRIMEVEL.AndroidApp.Student.Screens.ExtraclassDetailsActivity.EXTRACLASS_ID";
        public static string CLASS_TITLE = "BRIMEVEL.AndroidApp.Student.Screens.ExtraclassDetailsActivity.CLASS_TITLE";

        long classId;
        long extraclassId;
        RecyclerView rvMain;
        ProgressBar progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_extra_class);

            // A missing id becomes 0 and is still sent in the query.
            classId = Intent.GetLongExtra(CLASS_ID, 0);
            extraclassId = Intent.GetLongExtra(EXTRACLASS_ID, 0);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, Intent.GetStringExtra(CLASS_TITLE));
            base.OnCreate(bundle);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            rvMain = FindViewById<RecyclerView>(Resource.Id.rv_extraclass);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));

            InitRequestsAsync();
        }

        async void InitRequestsAsync()
        {
            // With extraclassId 12 and classId 5, the query ends in "/?ExtraClassId=12&ClassId=5".
            var url = AppConstant.GET_STUDENT_EXTRACLASSDETAILS + "/?ExtraClassId=" + extraclassId + "&ClassId=" + classId;
            var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
            if (!result.Success)
            {
                // An offline result starts the base activity's no-internet handling; any other
                // failure only shows the server's message.
                if (!result.Online)
                    OnNoInternetConnected();
                else
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                return;
            }

            var details = JsonConvert.DeserializeObject<List<ExtraclassDetailsModel>>(result.Content);
            // Each load creates a new adapter, so the handlers attached to the previous adapter
            // are dropped with it.
            var adapter = new ExtraclassDetailsAdapter(this, details);
            adapter.BtnSubmitClick += (s, e) => SendAsync(AppConstant.REGISTER_EXTRACLASS, e.ExtraclassDetails);
            adapter.BtnCancelClick += (s, e) => SendAsync(AppConstant.UNREGISTER_EXTRACLASS, e.ExtraclassDetails);
            rvMain.SetAdapter(adapter);
            // Reveals the list and hides the progress bar.
            Utils.ShowHideViewWithAnimation(rvMain, progressBar, true);
        }

        /// <summary>
        /// Books or cancels the time, shows the server's answer and loads the times again.
        /// </summary>
        async void SendAsync(string url, ExtraclassDetailsModel details)
        {
            // The anonymous object's property names (SessionId, EntryId, ExtraClassId, ClassId)
            // become the field names of the request body.
            var item = new { details.SessionId, details.EntryId, ExtraClassId = extraclassId, ClassId = classId };
            var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.SendDataByDynamic, item);
            if (!result.Success)
            {
                Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                return;
            }
            var dbResult = JsonConvert.DeserializeObject<DataBaseResult>(result.Content);
            // The server's Result flag picks the alert style. The list reloads whenever the HTTP
            // call succeeds, even if Result is false.
            Utils.ShowAlert(this, dbResult.Message, dbResult.Result ? InteractiveAlertStyle.Success : InteractiveAlertStyle.Error);
            InitRequestsAsync();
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
