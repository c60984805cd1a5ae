/*
 * Shows the extra classes for one class and term, where both ids arrive as intent extras, and
 * opens a details screen when an item is tapped. OnCreate reads the ids, sets the title and starts
 * the fetch. A successful fetch turns the response data into a list and builds the vertical,
 * animated RecyclerView from it. A failed fetch shows an error dialog instead. Losing the
 * connection cancels pending requests and hides the list, and regaining it repeats the fetch.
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
using LinearLayoutManager = AndroidX.RecyclerView.Widget.LinearLayoutManager;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(
         ScreenOrientation = ScreenOrientation.Portrait,
         Theme = "@style/AppTheme.NoActionBar",
         Exported = true
     )]
    public class ExtraclassActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra keys: CLASS_ID is read as a long and TERM_ID as an int, so callers must put
        /// values of those types.
        /// </summary>
        public static string CLASS_ID = "BRIMEVEL.AndroidApp.Student.Screens.ExtraclassActivity.CLASS_ID";
        public static string TERM_ID = "BRIMEVEL.AndroidApp.Student.Screens.ExtraclassActivity.TERM_ID";
        
        List<ExtraclassModel> listExtraclass;
        private RecyclerView rvExtraclass;
        private ProgressBar progressBar;

        private long classId;
        private int termId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_extra_class);

            // Missing extras fall back to 0, which is still sent to the API.
            classId = Intent.GetLongExtra(CLASS_ID, 0);
            termId = Intent.GetIntExtra(TERM_ID, 0);

            // The title reaches the base OnCreate under ACTIVITY_TITLE in a fresh bundle, which is
            // passed in place of savedInstanceState.
            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.extraclass));
            base.OnCreate(bundle);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            InitRequestsAsync();
        }

        async void InitRequestsAsync()
        {
            var result = await BrimevelApp.Instance.Api.GetExtraclassesInList(classId, termId);

            if (result.Status)
            {
                // The response Data is turned back into JSON text and parsed into the list the
                // adapter will show.
                listExtraclass = JsonConvert.DeserializeObject<List<ExtraclassModel>>(result.Data.ToString());
                InitViews();
            }
            else
            {
                // The current list and views are left unchanged on failure.
                ShowAlertDialogMessage(GetString(Resource.String.alert_title_error), result.Message);
                return;
            }
        }

        private void InitViews()
        {
            rvExtraclass = FindViewById<RecyclerView>(Resource.Id.rv_extraclass);
            rvExtraclass.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvExtraclass.HasFixedSize = true;

            // Every successful fetch, including one after reconnecting, builds a new adapter and
            // attaches a new click handler.
            var adapter = new ExtraclassAdapter(this, listExtraclass);
            Android.Views.Animations.Animation animation = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.layout_animation_fall_down);
            rvExtraclass.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(animation);
            rvExtraclass.SetAdapter(adapter);

            Utils.ShowHideViewWithAnimation(rvExtraclass, progressBar, true);

            adapter.Click += (s, e) =>
            {
                // The details screen gets this screen's class id plus the tapped item's extraclass
                // id and title.
                Intent intent = new Intent(this, typeof(ExtraclassDetailsActivity));
                intent.PutExtra(ExtraclassDetailsActivity.CLASS_ID, classId);
                intent.PutExtra(ExtraclassDetailsActivity.EXTRACLASS_ID, e.Extraclass.ExtraClassId);
                intent.PutExtra(ExtraclassDetailsActivity.CLASS_TITLE, e.Extraclass.ClassTitle);
                StartActivity(intent);
            };
        }

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(rvExtraclass, progressBar, false);
        }

        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
    }
}
