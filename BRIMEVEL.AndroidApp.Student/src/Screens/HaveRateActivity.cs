/*
 * Lists the surveys the student has rated from a JSON extra and opens a survey's link in the
 * browser. The list is built once in OnCreate and makes no requests. Back behaves differently when
 * the screen was opened right after a survey.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The surveys the student has already rated (HaveRateModelJson); choosing one opens it in the
    /// browser. Opened after a survey (FlagFromAfterSurvey), back returns to the home screen.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class HaveRateActivity : BaseActivity
    {
        bool fromAfterSurvey;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_survey_list);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.MenuSurveys));
            base.OnCreate(bundle);

            fromAfterSurvey = Intent.GetBooleanExtra(AppConstant.FlagFromAfterSurvey, false);
            // A missing extra parses as "{}", so Items is null and the list below is empty.
            var model = JsonConvert.DeserializeObject<HaveRateModel>(Intent.GetStringExtra(AppConstant.HaveRateModelJson) ?? "{}");

            var rvMain = FindViewById<RecyclerView>(Resource.Id.rvMain);
            rvMain.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            // A null Items list becomes an empty list.
            var adapter = new SurveyListAdapter(this, model?.Items ?? new List<SurveyListItemModel>(), Resource.Layout.single_survey_list);
            adapter.OnItemClicked += item =>
            {
                // Items without a link do nothing when tapped.
                if (!string.IsNullOrEmpty(item.Url))
                    StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(item.Url)));
            };
            rvMain.SetAdapter(adapter);
            Utils.ShowHideViewWithAnimation(FindViewById(Resource.Id.mainForm), FindViewById<ProgressBar>(Resource.Id.mainProgress), true);
        }

        public override void OnBackPressed()
        {
            // After a survey, back goes to MainActivity. ClearTop closes every activity above an
            // existing MainActivity in the task.
            if (fromAfterSurvey)
            {
                var intent = new Intent(this, typeof(MainActivity));
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
            }
            // Finish runs in both cases, so this screen never stays in the stack.
            Finish();
        }

        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
        }
    }
}
