/*
 * Shows one learner's enrolment. The entry arrives as JSON in the "model" intent extra and is used
 * to fetch its course details and its session list from the web API. One session is then
 * displayed, with three tabbed fragments for its educational files, homework and tests. OnCreate
 * awaits the course details before the session list and only then attaches the click handlers, so
 * the session picker and status icon do nothing while loading. Picking a session replaces
 * currentSession, refreshes its text fields and rebuilds the tab pager, while the status icon
 * reflects IsOpen and, for a closed session, adds it to the calendar.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens.OfflineClass.Fragment;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using Android.Content;
using BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom;
using BRIMEVEL.AndroidApp.Teacher.Models.OfflineClass.CalendarModel;
using static Android.Views.View;
using Brimevel.Model.Education;
using AndroidX.ViewPager.Widget;
using AndroidX.Fragment.App;
using AndroidX.CardView.Widget;
using Google.Android.Material.Tabs;
using Google.Android.Material.FloatingActionButton;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.OfflineClass
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LearnerDetailsActivity : BasePracticeActivity
    {
        TextView tvSelectSession;

        ImageView ivList;
        ImageView ivStatus;
        TabLayout tabLayout;
        WelnenexTextView tvRegisterDate;
        WelnenexTextView tvCourseTitle;
        WelnenexTextView tvFullname;
        WelnenexTextView tvSessionDate;
        WelnenexTextView tvSessionDesc;
        WelnenexTextView tvDuration;
        RelativeLayout rlMain;
        ProgressBar progressBar;
        ViewPager viewpager;
        /// <summary>
        /// Session list from GetSessionCourse; it stays null if that request fails or returns no
        /// items.
        /// </summary>
        List<TermOfSessionModel> sessionOfCourse = null;

        /// <summary>
        /// Session on display; it is null until the first load, which makes SetDetailsSession pick
        /// a default, and afterwards it is set only from the bottom sheet.
        /// </summary>
        TermOfSessionModel currentSession = null;
        /// <summary>
        /// Entry deserialized from the intent extra; its Entryid and TermOfId build both request
        /// URLs and the fragments' bundle.
        /// </summary>
        EntryTermOfSessionModel currentCourse = null;
        /// <summary>
        /// Full operation result from GetDetailsCourse; only its Item is read, by InitViewCourse.
        /// </summary>
        EntryTermOfSessionOperationResult detailsCourse = null;

        WelnenexTextView actionBarTitleTextView;
        FloatingActionButton fab;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            // The layout is set before the base OnCreate runs and before InitWidget looks up its
            // views.
            SetContentView(Resource.Layout.activity_learner_details);
            base.OnCreate(savedInstanceState);

            InitWidget();

            // The JSON comes from ListOfLearnersActivity.Adapter_ItemClick, which serializes the
            // tapped EntryTermOfSessionModel under this key.
            var model = Intent.GetStringExtra("model");
            currentCourse = JsonConvert.DeserializeObject<EntryTermOfSessionModel>(model);

            // The awaits run in order: course header first, then the session list, whose first
            // success also reveals the main layout through SetDetailsSession.
            await GetDetailsCourse();
            await GetSessionCourse();

            // Handlers are wired only after both requests have finished, whether or not they
            // succeeded.
            InitView();
        }

        private void InitWidget()
        {
            rlMain = FindViewById<RelativeLayout>(Resource.Id.rlMain);

            fab = FindViewById<FloatingActionButton>(Resource.Id.fab);
            fab.Click += Fab_Click;

            tabLayout = FindViewById<TabLayout>(Resource.Id.tabLayoutTerm);
            tvSelectSession = FindViewById<TextView>(Resource.Id.tvSelectSession);

            actionBarTitleTextView = FindViewById<WelnenexTextView>(Resource.Id.actionBarTitleTextView);

            tvRegisterDate = FindViewById<WelnenexTextView>(Resource.Id.tvRegisterDate);
            tvCourseTitle = FindViewById<WelnenexTextView>(Resource.Id.tvCourseTitle);
            tvFullname = FindViewById<WelnenexTextView>(Resource.Id.tvFullname);

            tvSessionDate = FindViewById<WelnenexTextView>(Resource.Id.tvSessionDate);
            tvSessionDesc = FindViewById<WelnenexTextView>(Resource.Id.tvSessionDesc);
            tvDuration = FindViewById<WelnenexTextView>(Resource.Id.tvDuration);

            ivList = FindViewById<ImageView>(Resource.Id.ivList);

            ivStatus = FindViewById<ImageView>(Resource.Id.ivStatus);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            viewpager = FindViewById<ViewPager>(Resource.Id.viewpager);

            // Starts with the progress bar in front of rlMain. SetDetailsSession makes the same
            // call with the two views in reverse order once a session is ready, so if no session
            // is ever loaded the progress bar is what stays on screen.
            Utils.ShowHideViewWithAnimation(progressBar, rlMain, true, false);
        }

        private void setupViewPager(ViewPager viewPager)
        {
            // All three fragments get this same bundle: the current session as JSON and the entry
            // id as a string.
            Bundle bundle = new Bundle();
            var model = JsonConvert.SerializeObject(currentSession);
            bundle.PutString("currentSession", model);
            bundle.PutString("EntryId", currentCourse.Entryid.ToString());

            // This fragment receives the bundle through its constructor as well as through
            // Arguments.
            var educationFragment = new EducationalFilesFrag(bundle);
            educationFragment.Arguments = bundle;
            
            var homeworkFragment = new HomeworkFrag();
            homeworkFragment.Arguments = bundle;

            var testFragment = new TestFrag();
            testFragment.Arguments = bundle;

            TabsAdapter tabsAdapter = new TabsAdapter(SupportFragmentManager);
            
            tabsAdapter.AddFragment(educationFragment, GetString(Resource.String.educational));
            tabsAdapter.AddFragment(homeworkFragment, GetString(Resource.String.homework));
            tabsAdapter.AddFragment(testFragment, GetString(Resource.String.test));

            tabsAdapter.NotifyDataSetChanged();

            // A new adapter with new fragments is built on every session change, and clearing the
            // old adapter first detaches it before the replacement is set.
            viewPager.Adapter = null;
            viewPager.Adapter = tabsAdapter;

            // Links the tabs to the pager so the three titles added above become the tab labels.
            tabLayout.SetupWithViewPager(viewPager);
        }

        private void ShowBottomsheet(List<TermOfSessionModel> list)
        {
            var dialog = new MyBottomSheetDialog(this);

            var actionButtons = new List<MyBottomSheetActionButton>();

            foreach (var item in list)
            {
                // Every session button uses the same icon, whatever the session's state.
                int icon = Resource.Drawable.ic_up_circle;
                actionButtons.Add(new MyBottomSheetActionButton()
                {
                    Title = item.Title.ToPersianNumber(),
                    IconResourceID = icon,
                    Action = () =>
                    {
                        // The foreach variable is captured per iteration, so each button selects
                        // its own session.
                        SetDetailsSession(item);
                        return true;
                    }
                });
            }

            dialog.Show("لیست جلسات", actionButtons);
        }

        private void SetDetailsSession(TermOfSessionModel session)
        {
            // Null comes from the first load, while currentSession is still unset, and then the
            // first session whose Id is non-zero becomes current. A tap in the bottom sheet passes
            // a real session instead.
            if (session == null)
            {
                currentSession = sessionOfCourse.FirstOrDefault(x => x.Id != 0);
            }
            else
            {
                currentSession = session;
            }

            // The text fields and tab pager are filled from the new currentSession before rlMain
            // is shown.
            InitViewSession();

            setupViewPager(viewpager);

            rlMain.Visibility = ViewStates.Visible;

            Utils.ShowHideViewWithAnimation(rlMain, progressBar, true, false);
        }

        private void Fab_Click(object sender, EventArgs e)
        {
            // Opens the chat room screen with no extras; nothing about this learner is passed
            // along.
            Intent intent = new Intent(this, typeof(ChatRoomHomeActivity));
            StartActivity(intent);
        }

        private async void IvStatus_Click(object sender, EventArgs e)
        {
            // Only a session that is not open is sent to the calendar; tapping the icon of an open
            // session does nothing.
            if(!currentSession.IsOpen)
            {
                await ChangeStatusSession();
            }
        }

        private void TvSelectSession_Click(object sender, EventArgs e)
        {
            // Uses the list from the last successful GetSessionCourse.
            ShowBottomsheet(sessionOfCourse);
        }

        private void InitView()
        {
            tvSelectSession.Click += TvSelectSession_Click;

            // The list icon and the session title open the same picker.
            ivList.Click += TvSelectSession_Click;

            ivStatus.Click += IvStatus_Click;
        }

        public void InitViewCourse()
        {
            actionBarTitleTextView.Text = detailsCourse.Item.CourseTitle.ToPersianNumber();
            // RegisterDate is turned into text with its default ToString before its digits are
            // converted.
            tvRegisterDate.Text = detailsCourse.Item.RegisterDate.ToString().ToPersianNumber();
            tvFullname.Text = detailsCourse.Item.FullName.ToPersianNumber();
        }

        public void InitViewSession()
        {
            tvSelectSession.Text = currentSession.Title.ToPersianNumber();
            tvSessionDesc.Text = currentSession.Description.ToPersianNumber();
            tvSessionDate.Text = currentSession.ClendarDate.ToPersianNumber();
            tvDuration.Text = currentSession.Duration.ToPersianNumber();
            // The status icon mirrors IsOpen: the up-circle for open sessions, the change-back
            // icon for closed ones, which are the ones IvStatus_Click acts on.
            if (currentSession.IsOpen)
            {
                ivStatus.SetImageResource(Resource.Drawable.ic_up_circle);
            }
            else
            {
                ivStatus.SetImageResource(Resource.Drawable.ic_change_back_status);
            }
        }

        public async Task GetSessionCourse()
        {
            // Failures are handled in layers: a transport failure or a server-reported failure
            // shows its message as a toast and stops, while exceptions, such as deserialization
            // failures, are only logged.
            try
            {
                var url = $"Api/Teacher/Select_TermOfSession?TermOfId={currentCourse.TermOfId}&EntryId={currentCourse.Entryid}";

                var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null);

                if (!result.Success)
                {
                    Utils.ToastShow(this, result.Message);
                    return;
                }

                var op = JsonConvert.DeserializeObject<TermOfSessionOperationResult<List<TermOfSessionModel>>>(result.Content);

                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message);
                    return;
                }

                // An empty or missing list returns quietly, leaving sessionOfCourse null and no
                // session on display.
                if ((op.Items?.Count ?? 0) == 0)
                {
                    return;
                }

                sessionOfCourse = op.Items;

                // Passing currentSession, which is still null on the first load, lets
                // SetDetailsSession choose the default session.
                SetDetailsSession(currentSession);
            }
            catch (Exception exp)
            {
                ErrorManager.AddLog(exp);
            }
        }

        public async Task GetDetailsCourse()
        {
            try
            {
                var url = $"Api/Teacher/Select_EntryInformation?EntryId={currentCourse.Entryid}";

                var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData, null);

                if (!result.Success)
                {
                    Utils.ToastShow(this, result.Message);
                    return;
                }

                var op = JsonConvert.DeserializeObject<EntryTermOfSessionOperationResult>(result.Content);

                if (!op.Success)
                {
                    Utils.ToastShow(this, op.Message);
                    return;
                }

                // Stored before InitViewCourse, which reads it.
                detailsCourse = op;

                // Runs only on success; on any failure the header fields keep their layout text.
                InitViewCourse();
            }
            catch (Exception exp)
            {
                ErrorManager.AddLog(exp);
            }
        }

        public async Task ChangeStatusSession()
        {
            // ID and OfflineSessionId both carry the session Id, and IsSelected marks the session
            // as chosen for the calendar.
            var model = new Models.OfflineClass.CalendarModel.CalendarModel()
            {
                ID = currentSession.Id,
                TermID = (int)currentSession.TermOfId,
                OfflineSessionId = currentSession.Id,
                IsSelected = true
            };

            try
            {
                // Unlike the GET requests above, this overload is called without the activity and
                // sends the model as its payload.
                var client = await
                            HttpClientHelper.RequestWebApiAsync("Api/Teacher/Add_Calendar", RequestTypes.SendDataByDynamic, model,
                            null, true, false, false);
                if (!client.Success)
                {
                    Utils.ToastShow(this, client.Message);
                    return;
                }

                var output = JsonConvert.DeserializeObject<OperationResult>(client.Content);

                if (!output.Success)
                {
                    Utils.ToastShow(this, output.Message);
                    return;
                }

                // Shown only after both the HTTP result and the decoded OperationResult report
                // success; currentSession and the status icon are not changed here.
                Utils.ToastShow(this, Resource.String.added_session_to_calendar);
            }
            catch (Exception exp)
            {
                ErrorManager.AddLog(exp);
            }
        }

        /// <summary>
        /// Base-class hooks overridden with empty bodies, so this screen takes no action when they
        /// are invoked.
        /// </summary>
        public override void GotToOffLineMode()
        {
        }

        public override void TestIsOnline()
        {
        }
    }
}
