/*
 * Fetches the legal snap entries, lists them in a RecyclerView, and opens a detail dialog fragment
 * when an entry is tapped. InitRequestsAsync loads `legalSnaps` and calls InitViews, which wires
 * the adapter's click event to Adapter_On_LS_Click. That handler removes any dialog already shown
 * under TAG in the same transaction, so at most one detail dialog is attached under that tag.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
        Theme = "@style/AppTheme.NoActionBar")]
    public class LegalSnapActivity : BaseActivity
    {
        /// <summary>
        /// Used as the fragment tag for the detail dialog, both to find and remove an earlier one
        /// and to show the new one.
        /// </summary>
        private string TAG = "BRIMEVEL.AndroidApp.Teacher.Screens.LegalSnapActivity";

        private List<LegalSnapModel> legalSnaps;
        private RecyclerView lsRecycler;
        private ProgressBar progressBar;

        public const int MenuId = Resource.Id.menu_legalSnap;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.LegalSnapActivityLayout);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.legal_snap_activity_title));
            base.OnCreate(bundle);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progress_bar);

            InitRequestsAsync();
        }

        private async void InitRequestsAsync()
        {
            // Unlike wrapped replies, the content is parsed directly as the list.
            var result = await HttpClientHelper.RequestWebApiAsync(AppConstant.GET_LEGAL_SNAP_NEW, RequestTypes.GetData);
            if (result.Success)
            {
                legalSnaps = JsonConvert.DeserializeObject<List<LegalSnapModel>>(result.Content);
                InitViews();
            }
            else
            {
                Utils.ToastShow(this, result.Message, true);
            }
        }

        /// <summary>
        /// Runs after each successful load, so a reload builds a new adapter and subscribes the
        /// click handler again on it.
        /// </summary>
        private void InitViews()
        {
            lsRecycler = FindViewById<RecyclerView>(Resource.Id.lrRecycler);
            lsRecycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            lsRecycler.HasFixedSize = true;

            var adapter = new LegalSnapAdapter(this, legalSnaps);
            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.layout_anim_from_end);
            lsRecycler.LayoutAnimation = new LayoutAnimationController(animation);
            lsRecycler.SetAdapter(adapter);

            adapter.On_LS_Click += Adapter_On_LS_Click;

            Utils.ShowHideViewWithAnimation(lsRecycler, progressBar, true, false);
        }

        private void Adapter_On_LS_Click(LegalSnapModel ls)
        {
            var ft = SupportFragmentManager.BeginTransaction();
            AndroidX.Fragment.App.Fragment prevFragment = SupportFragmentManager.FindFragmentByTag(TAG);

            if (prevFragment != null)
            {
                ft.Remove(prevFragment);
            }

            // Overwrites the tapped model's label strings from FromDate and ToDate on every tap,
            // so the label text does not pile up over repeated taps.
            ls.FromDateDesc = GetString(Resource.String.from_date) + " : " + ls.FromDate;
            ls.ToDateDesc = GetString(Resource.String.until_date) + " : " + ls.ToDate;

            var dialog = SnapDetailsFragment.Instance(ls);

            // Show commits the transaction, so the removal above and the new dialog are applied
            // together.
            dialog.Show(ft, TAG);
        }

        /// <summary>
        /// Offline mode cancels pending requests and reveals the recycler in place of the progress
        /// bar. InitViews assigns lsRecycler, so before the first successful load it is still unset
        /// here.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();

            Utils.ShowHideViewWithAnimation(lsRecycler, progressBar, true, false);
        }

        /// <summary>
        /// Reconnecting reruns the load from the server.
        /// </summary>
        public override void TestIsOnline()
        {
            InitRequestsAsync();
        }
    }
}
