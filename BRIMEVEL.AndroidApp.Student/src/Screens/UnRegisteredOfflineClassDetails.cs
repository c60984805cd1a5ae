/*
 * Shows a self-paced course read from the "Model" JSON extra and loads its sessions list without
 * blocking OnCreate. Register decides by price: a price of zero or less posts the registration
 * directly and closes the screen with Ok on success. A higher price asks the server for a payment
 * URL and opens it in a viewer. A progress dialog covers the whole register request and is
 * disposed when the handler ends, awaits included.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.SweetAlerts;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Screens;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;

namespace TelvebexERP.AndroidApp.Screen.OfflineClass
{
    /// <summary>
    /// A self-paced course the student can register for (the list's "Model" extra): its details,
    /// its sessions (Select_TermOfSessionInformation) and Register. A free course is registered at once (RegisterToCourseOffline) and the screen
    /// answers Ok; a paid one opens the payment gateway (RegisterClassOfflinePay2), whose return
    /// comes back through the course's screen.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class UnRegisteredOfflineClassDetails : BaseActivity
    {
        /// <summary>
        /// Parsed once in OnCreate; every field shown and every request's course and term ids come
        /// from it.
        /// </summary>
        CourseOfflineModel model;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_unregistered_offline_class_details);

            // A missing extra parses as "{}", giving a model with default values, so CanRegister
            // is false and Register stays disabled.
            model = JsonConvert.DeserializeObject<CourseOfflineModel>(Intent.GetStringExtra("Model") ?? "{}");

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, model.CourseName);
            base.OnCreate(bundle);

            FindViewById<WelnenexTextView>(Resource.Id.tvCourseName).Text = model.CourseName;
            FindViewById<WelnenexTextView>(Resource.Id.tvCourseDesc).Text = model.CourseDesc;
            FindViewById<WelnenexTextView>(Resource.Id.tvTeacher).Text = model.TeacherName;
            // SumDuration may be null, which leaves the duration text null.
            FindViewById<WelnenexTextView>(Resource.Id.tvDuration).Text = model.SumDuration?.ToPersianNumber();
            FindViewById<WelnenexTextView>(Resource.Id.tvSessions).Text = model.SessionCount.ToString().ToPersianNumber();
            FindViewById<WelnenexTextView>(Resource.Id.tvPrice).Text = model.EntryPriceText;

            var btnRegister = FindViewById<Button>(Resource.Id.btnRegister);
            btnRegister.Enabled = model.CanRegister;
            btnRegister.Click += BtnRegister_Click;

            var rvSessions = FindViewById<RecyclerView>(Resource.Id.rvSessions);
            rvSessions.SetLayoutManager(new LinearLayoutManager(this));
            LoadSessionsAsync(rvSessions);
        }

        async void LoadSessionsAsync(RecyclerView rvSessions)
        {
            var result = await HttpClientHelper.RequestWebApiAsync(this, string.Format(AppConstant.SelectTermOfSessionInformation, model.TermOfID), RequestTypes.GetData);
            var details = result.Success ? JsonConvert.DeserializeObject<CourseDetailsModel>(result.Content) : null;
            // One check covers both cases: a failed request leaves details null, and a reply with
            // Success false is also rejected. The toast prefers the reply's message and falls back
            // to the request's.
            if (details?.Success == true)
                rvSessions.SetAdapter(new SessionAdapter(this, details.Items));
            else
                Utils.ToastShow(this, details?.Message ?? result.Message, true);
        }

        async void BtnRegister_Click(object sender, System.EventArgs e)
        {
            // Disposing the dialog after the awaits keeps it on screen until the request and its
            // alert have been started.
            using (Utils.Alert.ProgressDialog(this))
            {
                // A price of zero or less takes the free path; any positive price goes to payment.
                if (model.EntryPrice <= 0)
                {
                    // Only the course id and term id are sent, under their own property names.
                    var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.RegisterToCourseOffline, RequestTypes.SendDataByDynamic, new { model.CourseId, model.TermOfID });
                    if (!result.Success)
                    {
                        Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                        return;
                    }
                    var op = JsonConvert.DeserializeObject<OperationResult>(result.Content);
                    Utils.ShowAlert(this, op.Message, op.Success ? InteractiveAlertStyle.Success : InteractiveAlertStyle.Error, () =>
                    {
                        // Only a successful registration sets Ok and closes the screen, inside the
                        // alert's callback; otherwise the screen stays open.
                        if (op.Success)
                        {
                            SetResult(Android.App.Result.Ok);
                            Finish();
                        }
                    });
                }
                else
                {
                    // The price is cast to long, which truncates, so 150000.75 becomes 150000. The
                    // screen's own name is one of the template's arguments.
                    var url = string.Format(AppConstant.RegisterClassOfflinePayment, model.CourseId, "", (long)model.EntryPrice, false, nameof(UnRegisteredOfflineClassDetails));
                    var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
                    if (!result.Success)
                    {
                        Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                        return;
                    }
                    var dbResult = JsonConvert.DeserializeObject<DataBaseResult>(result.Content);
                    // When Result is true, Message carries the gateway URL, opened with
                    // ACTION_VIEW; otherwise Message is the error shown.
                    if (dbResult.Result)
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(dbResult.Message)));
                    else
                        Utils.ShowAlert(this, dbResult.Message, InteractiveAlertStyle.Error);
                }
            }
        }

        /// <summary>
        /// No offline handling: nothing is cancelled here.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        /// <summary>
        /// No reconnect handling: the sessions list is not reloaded here.
        /// </summary>
        public override void OnInternetConnected()
        {
        }
    }
}
