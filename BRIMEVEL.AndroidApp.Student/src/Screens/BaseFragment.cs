using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The home screen's frame: the bottom bar's five tabs (home, messages, calendar, payments,
    /// attendance) each show their fragment in the screen's container, a tab's fragment is kept
    /// while the branch stays the same, and the unread and online-class badges are refreshed from
    /// the portal. The home tab's view goes to FragMainCreated and FragMainResumed.
    /// </summary>
    public abstract class BaseFragment : BaseActivity
    {
        /// <summary>
        /// The home screen on show; the push service refreshes its badges through it.
        /// </summary>
        public static BaseFragment Instance { get; private set; }

        protected const string homeTag = "home";
        const string messagesTag = "messages";
        const string calendarTag = "calendar";
        const string paymentsTag = "payments";
        const string presenceTag = "presence";

        static readonly int[] menuBarItems =
        {
            Resource.Id.item_home, Resource.Id.item_message, Resource.Id.item_calendar, Resource.Id.item_finacial, Resource.Id.item_latency
        };

        protected List<MyFragment> fragments = new List<MyFragment>();

        /// <summary>
        /// Set once the home tab's data has loaded.
        /// </summary>
        protected bool MainSuccessLoaded;
        protected MyFragment currentFragment;

        public abstract void FragMainCreated(View viewMain);
        public abstract void FragMainResumed(View viewMain);
        public abstract void SetOnlineTeachBadge(bool visible);
        public abstract void RefreshChatBadge(int count);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;

            foreach (var id in menuBarItems)
            {
                var item = FindViewById(id);
                if (item != null)
                {
                    item.Click += (s, e) => OnMenuBarClick(s as View);
                }
            }
            OnMenuBarClick(FindViewById(Resource.Id.item_home));
        }

        protected override void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Shows the tab of the bar item. A tab's fragment made for another branch is made anew;
        /// one that is kept gets BRIMEVELFragmentResume.
        /// </summary>
        protected void OnMenuBarClick(View item)
        {
            try
            {
                string tag = TagOf(item.Id);
                var fragment = fragments.SingleOrDefault(x => x.Tag == tag);
                var transaction = SupportFragmentManager.BeginTransaction();
                bool resume = false;

                if (fragment != null && fragment.BranchId != PreferencesManager.CurrentBranch)
                {
                    transaction.Remove(fragment.Fragment);
                    fragments.Remove(fragment);
                    fragment = null;
                }
                if (fragment == null)
                {
                    fragment = new MyFragment { Tag = tag, BranchId = PreferencesManager.CurrentBranch, Fragment = CreateFragment(tag) };
                    fragments.Add(fragment);
                    transaction.Add(Resource.Id.fl_main, fragment.Fragment, tag);
                }
                else
                {
                    resume = currentFragment != fragment;
                }

                transaction.Commit();

                // The other tabs' views stay in the container, hidden.
                foreach (var other in fragments.Where(x => x != fragment))
                {
                    other.IsCurrent = false;
                    if (other.Fragment.View != null)
                        other.Fragment.View.Visibility = ViewStates.Gone;
                }
                if (fragment.Fragment.View != null)
                    fragment.Fragment.View.Visibility = ViewStates.Visible;

                fragment.IsCurrent = true;
                currentFragment = fragment;

                foreach (var id in menuBarItems)
                {
                    var barItem = FindViewById(id);
                    if (barItem != null)
                    {
                        barItem.Selected = id == item.Id;
                        barItem.Alpha = id == item.Id ? 1f : 0.6f;
                    }
                }

                if (resume)
                {
                    fragment.Fragment.BRIMEVELFragmentResume();
                }
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }

        static string TagOf(int itemId)
        {
            if (itemId == Resource.Id.item_message)
                return messagesTag;
            if (itemId == Resource.Id.item_calendar)
                return calendarTag;
            if (itemId == Resource.Id.item_finacial)
                return paymentsTag;
            if (itemId == Resource.Id.item_latency)
                return presenceTag;
            return homeTag;
        }

        BRIMEVELFragment CreateFragment(string tag)
        {
            switch (tag)
            {
                case messagesTag:
                    return new MessagesFragment();
                case calendarTag:
                    return new StudentEducationalCalendarFragment();
                case paymentsTag:
                    return new PaymentListFragment();
                case presenceTag:
                    return new PresenceAbsenceFragment();
                default:
                    var main = new MainFragment();
                    main.Created += (s, e) => FragMainCreated(s as View);
                    main.OnBRIMEVELFragmentResume += (s, e) => FragMainResumed(s as View);
                    return main;
            }
        }

        /// <summary>
        /// Opens the messages tab (a notification of a message brings the user there).
        /// </summary>
        protected void ShowFragmentMessage()
        {
            OnMenuBarClick(FindViewById(Resource.Id.item_message));
        }

        /// <summary>
        /// The count of unread messages (the messages tab) from the portal.
        /// </summary>
        public async void ShowUnreadSmsLogMessagesCountAsync()
        {
            var url = AppConstant.IsAppParent ? string.Format(AppConstant.GetUnreadMessagesCountForParent, Helpers.Parent.CodedParentId) : AppConstant.GetUnreadMessagesCount;
            var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
            if (result.Success)
            {
                ShowUnreadMessages(JsonConvert.DeserializeObject<int>(result.Content));
            }
        }

        /// <summary>
        /// The count of unread chat messages from the portal.
        /// </summary>
        public async void ShowUnreadChatMessagesCountAsync()
        {
            var url = AppConstant.IsAppParent ? string.Format(AppConstant.GetUnreadChatCountForParent, Helpers.Parent.CodedParentId) : AppConstant.GetUnreadChatCount;
            var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
            if (result.Success)
            {
                RefreshChatBadge(JsonConvert.DeserializeObject<int>(result.Content));
            }
        }

        /// <summary>
        /// The online-class badge shows while the student has a live class.
        /// </summary>
        public async void ShowNewOnlineTeachBadge()
        {
            var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.OnlineTrainingDashboard, RequestTypes.GetData);
            if (result.Success)
            {
                var dashboard = JsonConvert.DeserializeObject<StudentOnlineTrainingDashboard>(result.Content);
                SetOnlineTeachBadge(dashboard?.HasOnlineClass == true);
            }
        }

        /// <summary>
        /// The messages tab's badge: hidden at 0, the count otherwise.
        /// </summary>
        protected void ShowUnreadMessages(int count)
        {
            RunOnUiThread(() =>
            {
                var badge = FindViewById<TextView>(Resource.Id.tv_unread_sms);
                if (badge == null)
                    return;
                badge.Visibility = count == 0 ? ViewStates.Gone : ViewStates.Visible;
                badge.Text = count.ToString().ToPersianNumberIfNeed();
            });
        }
    }
}
