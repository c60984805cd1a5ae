/*
 * Loads the teacher's warning outbox from the web API and shows it in a vertical RecyclerView in
 * place of a progress bar. OnCreate sets the layout, passes the title to the base activity and
 * starts the request. A successful load stores the items in the warnings field, then InitViews
 * hands that list to a new adapter. Failed or throwing requests go to the main activity's
 * reconnect flow, and TestIsOnline starts the load again.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WarningsActivity : BaseActivity
    {
        /// <summary>
        /// Assigned only by a successful load, just before InitViews reads it, so InitViews must
        /// not run before the data has arrived.
        /// </summary>
        List<WarningModel> warnings;
        RecyclerView messagesRecycler;
        ProgressBar progressBar;

        public const int MenuId = Resource.Id.menu_WarningOutbox;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The content view is set before base.OnCreate, and the title is passed in a fresh
            // bundle rather than the saved state.
            SetContentView(Resource.Layout.Activity_Warnings);

            Bundle extras = new Bundle();
            extras.PutString(ACTIVITY_TITLE, GetString(Resource.String.warnings));
            base.OnCreate(extras);

            // Looked up before the request starts, so both InitViews and GotToOffLineMode can
            // switch it out later.
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            InitRequestsAsync();
        }

        private async void InitRequestsAsync()
        {
            try
            {
                Models.Result result = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/GetWarningOutbox");
                if (result.Success)
                {
                    var items = JsonConvert.DeserializeObject<WarningModel[]>(result.Content);
                    // A null result leaves the progress bar showing and the list unbuilt.
                    if (items != null)
                    {
                        warnings = items.ToList();
                        InitViews();
                    }
                }
                else
                {
                    // Offline hands off to the reconnect flow; an online failure just shows the
                    // server message.
                    if (!result.Online)
                        MainActivity.Instance.ReTryingToConnect(this, string.Empty, false);
                    else
                        Utils.ToastShow(this, result.Message, true);
                }
            }
            catch
            {
                // Any exception from the request or from deserializing is handled like an offline
                // result, with no message shown.
                MainActivity.Instance.ReTryingToConnect(this, string.Empty, false);
            }
        }

        private void InitViews()
        {
            messagesRecycler = FindViewById<RecyclerView>(Resource.Id.messagesRecycler);
            // Vertical with reverseLayout false lists the warnings top to bottom in the order the
            // server returned them.
            messagesRecycler.SetLayoutManager(new LinearLayoutManager(this, RecyclerView.Vertical, false));
            messagesRecycler.HasFixedSize = true;

            WarningsAdapter adp = new WarningsAdapter(this, warnings);
            Android.Views.Animations.Animation resId = Android.Views.Animations.AnimationUtils.LoadAnimation(this, Resource.Animation.layout_fall_down);
            // The layout animation is set before the adapter, so the first rows laid out play the
            // fall-down animation.
            messagesRecycler.LayoutAnimation = new Android.Views.Animations.LayoutAnimationController(resId);
            messagesRecycler.SetAdapter(adp);
            Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, true);
        }

        /// <summary>
        /// Offline mode cancels pending requests and shows the list area even if it was never
        /// filled.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(messagesRecycler, progressBar, true);
        }

        public override void TestIsOnline()
        {
            // Each online check reruns the full load, and a success builds a new adapter rather
            // than updating the old one.
            InitRequestsAsync();
        }
    }
}
