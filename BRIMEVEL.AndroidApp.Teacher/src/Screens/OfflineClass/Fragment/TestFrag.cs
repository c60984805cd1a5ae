/*
 * Shows the result of the test tied to one class session: its title, score and two status texts.
 * OnCreateView parses the session JSON and entry id from Arguments and binds the views. When the
 * session has no test, it shows the no-data text and hides the main area. Otherwise GetDataTest
 * loads the single test record and InitView writes it into the views.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.OfflineClass.Fragment
{
    public class TestFrag : AndroidX.Fragment.App.DialogFragment
    {
        View view;
        TermOfSessionModel currentSession;
        TermTestTermOfSessionModel model;
        RelativeLayout rlImportantTest;
        LinearLayout llMain;
        WelnenexTextView tvScore = null, tvStatus = null, tvStatusTest = null;
        WelnenexTextView tvTitle = null;
        WelnenexTextView tvNodata;
        private string entryId;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.ActivityOffline_frag_test, container, false);

            if (Arguments != null)
            {
                string mParam = Arguments.GetString("currentSession");
                currentSession = JsonConvert.DeserializeObject<TermOfSessionModel>(mParam);
                entryId = Arguments.GetString("EntryId");
            }

            InitWidget();

            // HasTest comes from the session passed in, so a session without a test never triggers
            // a request.
            if (currentSession.HasTest)
            {
                GetDataTest();
            }
            else
            {
                tvNodata.Visibility = ViewStates.Visible;
                llMain.Visibility = ViewStates.Gone;
            }

            return view;
        }

        void InitWidget()
        {
            tvNodata = view.FindViewById<WelnenexTextView>(Resource.Id.tvNoData_test);
            tvTitle = view.FindViewById<WelnenexTextView>(Resource.Id.tvTitle_test);
            tvScore = view.FindViewById<WelnenexTextView>(Resource.Id.tvScore_test);
            tvStatus = view.FindViewById<WelnenexTextView>(Resource.Id.tvStatus_test);
            tvStatusTest = view.FindViewById<WelnenexTextView>(Resource.Id.tvStatusTest_test);
            rlImportantTest = view.FindViewById<RelativeLayout>(Resource.Id.rlImportantTest);
            llMain = view.FindViewById<LinearLayout>(Resource.Id.llMain_test);
        }

        /// <summary>
        /// Reads model, so it must run only after GetDataTest has stored the server record;
        /// GetDataTest calls it as its last step.
        /// </summary>
        private void InitView()
        {
            if(currentSession.ImportantTest  )
            {
                rlImportantTest.Visibility = ViewStates.Visible;
            }
            else
            {
                rlImportantTest.Visibility = ViewStates.Gone;
            }

            // Each text passes through ToPersianNumber before display. The numeric Score is turned
            // into a string first.
            tvTitle.Text = model.Title.ToPersianNumber();
            tvScore.Text = model.Score.ToString().ToPersianNumber();
            tvStatus.Text = model.Status.ToPersianNumber();
            tvStatusTest.Text = model.StatusScore.ToPersianNumber();
        }
        public async void GetDataTest()
        {

            try
            {
                // The test is looked up by the session Id and the entry id, the same keys the
                // files screen uses.
                string Path = $"Api/Teacher/Select_TermTest?TermOfSessionId={currentSession.Id}&EntryId={entryId}";
                Models.Result result = await HttpClientHelper.RequestWebApiAsync(Activity, Path, RequestTypes.GetData);

                if (!result.Success)
                {
                    Utils.ToastShow(Activity, result.Message, true);
                    return;
                }

                // Items here is a single record rather than a list, so null is the only no-data
                // case.
                var operationResult = JsonConvert.DeserializeObject<TermOfSessionOperationResult<TermTestTermOfSessionModel>>(result.Content);

                if (!operationResult.Success)
                {
                    Utils.ToastShow(Activity, operationResult.Message, true);
                    return;
                }
                if (operationResult.Items == null)
                {
                    tvNodata.Visibility = ViewStates.Visible;
                    llMain.Visibility = ViewStates.Gone;
                    return;
                }
                // The new instance is replaced at once by the server record on the next line.
                model = new TermTestTermOfSessionModel();

                model = operationResult.Items;

                InitView();
            }
            catch (Exception exp)
            {
                // Errors are only logged, and the views keep whatever state they had before the
                // call.
                ErrorManager.AddLog(exp, "");
            }
        }
    }
}
