/*
 * Lists the user's chats from the portal and opens a chat room when one is tapped. The first
 * resume loads the list in full. Later resumes and incoming messages merge the reply into the list
 * already shown, while a returning connection loads it anew. While the screen is in the
 * foreground, it registers as the messaging service's chat listener. A search rebuilds the adapter
 * over the matching contacts.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Tabs;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using BRIMEVEL.AndroidApp.Student.Adapters.Chat;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.ChatRoom;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens.ChatRoom
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ChatRoomHomeActivity : BaseActivity, MyFirebaseMessagingService.IChatHomeMessage
    {
        public static int RequestResult = 133;

        SearchView? searchView;
        RecyclerView recycler;
        ProgressBar progressBar;
        FloatingActionButton floatBtn;
        ContactsAdapter adapter;
        /// <summary>
        /// The Me value of the first academy row marked IsLogin, or null when no row is marked. It
        /// goes into parent requests and into each chat room.
        /// </summary>
        string Me;
        /// <summary>
        /// False until the first OnResume has started its load. From then on, resumes and incoming
        /// messages merge the reply rather than reload.
        /// </summary>
        bool isResume;
        /// <summary>
        /// Null until the first successful load; RefreshUnreadChats uses this to return early.
        /// </summary>
        List<ContactModel> Contacts;

        /// <summary>
        /// Java and .NET exceptions are both only logged, so a failure here can leave the widgets
        /// unset.
        /// </summary>
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.activity_chat_room_home);

                Bundle bundle = new Bundle();
                bundle.PutString(BaseActivity.ACTIVITY_TITLE, GetString(Resource.String.btn_chat_title));
                base.OnCreate(bundle);

                using (DB db = new DB())
                    Me = db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => x.Me).FirstOrDefault();

                InitWidget();
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception exp)
            {
                ErrorManager.AddLog(exp);
            }
        }

        void InitWidget()
        {
            searchView = FindViewById<SearchView>(Resource.Id.searchView_chat_contacts);
            searchView.QueryTextChange += Search_QueryTextChange;

            recycler = FindViewById<RecyclerView>(Resource.Id.recycler_chat);
            recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            recycler.HasFixedSize = true;

            progressBar = FindViewById<ProgressBar>(Resource.Id.progress_chat);

            floatBtn = FindViewById<FloatingActionButton>(Resource.Id.fabBtn_chat_contacts);
            floatBtn.Click += FloatBtn_Click;
        }

        private void FloatBtn_Click(object? sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ChatContactsActivity));
            StartActivity(intent);
        }

        protected override void OnPause()
        {
            // Cleared so the service stops calling this screen once it leaves the foreground.
            MyFirebaseMessagingService.iChatHomeMessage = null;
            base.OnPause();
        }

        protected override void OnResume()
        {
            // isResume is read before it is set, so the very first resume loads in full. The load
            // is async void, so it is only started here.
            InitRequestsAsync(isResume);
            base.OnResume();
            isResume = true;
            MyFirebaseMessagingService.iChatHomeMessage = this;
        }

        /// <summary>
        /// Does nothing before the first load. Any failure, such as a reply without a contact list,
        /// is swallowed and leaves the list as it was.
        /// </summary>
        public async void RefreshUnreadChats()
        {
            try
            {
                if (Contacts is null)
                    return;

                string request;

                if (AppConstant.IsAppParent)
                    request = string.Format(AppConstant.GetContactsHasMessageForParent, Me);
                else
                    request = AppConstant.GetContactsHasMessage;

                var res = await HttpClientHelper.RequestWebApiAsync(this, request, RequestTypes.GetData);
                if (res.Success)
                {
                    var chatModel = JsonConvert.DeserializeObject<ChatModel>(res.Content);

                    var savedContacts = chatModel.Contacts;


                    // Merges by contact Id. A new contact is appended, and a known one takes the
                    // reply's unread count, last message and time. Contacts missing from the reply
                    // stay. Example: the list shows A with 2 unread and the reply has A with 0 and
                    // B with 1, so the list becomes A with 0 followed by B.
                    foreach (var contactTemp in savedContacts)
                    {
                        var contact = Contacts.FirstOrDefault(x => x.Id == contactTemp.Id);
                        if (contact is null)
                        {
                            Contacts.Add(contactTemp);
                        }
                        else
                        {
                            // Fields are updated in place, so a search adapter holding the same
                            // objects also shows the new counts. Appended contacts appear only in
                            // the full list.
                            contact.UnreadCount = contactTemp.UnreadCount;
                            contact.LastMessage = contactTemp.LastMessage;
                            contact.LastTime = contactTemp.LastTime;
                        }
                    }

                    RunOnUiThread(() =>
                    {
                        try
                        {
                            adapter?.NotifyDataSetChanged();
                        }
                        catch { }
                    });
                }
            }
            catch { }
        }

        private void InitViews()
        {
            // The first call creates the adapter and shows the search box. Later calls swap in the
            // new list, and saving and restoring the layout manager's state around the refresh
            // keeps the scroll position.
            if (adapter is null)
            {
                adapter = new ContactsAdapter(this, Contacts, true);
                searchView.Visibility = ViewStates.Visible;
                recycler.SetAdapter(adapter);
                adapter.OnContactClick += Adapter_OnContactClick;
            }
            else
            {
                var mWrappedList = recycler.GetLayoutManager().OnSaveInstanceState();
                // If a search has replaced the adapter, that adapter now gets the full list, even
                // though the search text stays.
                adapter.Contacts = Contacts;
                adapter.NotifyDataSetChanged();
                recycler.GetLayoutManager().OnRestoreInstanceState(mWrappedList);
            }
        }

        public override void OnBackPressed()
        {
            // Back closes an open search first; the screen is left only on the next press.
            if (!searchView.Iconified)
            {
                searchView.Iconified = true;
                return;
            }
            base.OnBackPressed();
        }

        private void Search_QueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            try
            {
                // Every change builds a new adapter over contacts whose FullName contains the
                // text, ignoring case, and skips contacts without a name. For example, "math"
                // matches "Math Group", and empty text matches every named contact. Before the
                // first load Contacts is null, so the exception is swallowed.
                adapter = new ContactsAdapter(this, Contacts.Where(x => x.FullName != null &&
                x.FullName.Contains(e.NewText, StringComparison.OrdinalIgnoreCase)).ToList(), true);
                recycler.SetAdapter(adapter);
                adapter.OnContactClick += Adapter_OnContactClick;
            }
            catch { }
        }

        void Adapter_OnContactClick(ContactModel contact)
        {
            // A contact blocked for private chat only gets a warning.
            if (contact.BlockPrivateChat)
            {
                Utils.ShowAlert(this, Resource.String.chat_has_bloked_msg, InteractiveAlertStyle.Warning);
            }
            else
            {
                Intent intent = new Intent(this, typeof(ChatRoomActivity));
                // The room gets both ids, Me as the sender, the avatar, the name as its title and
                // whether the contact is a group.
                intent.PutExtra(ChatRoomActivity.CODED_CHAT_USER_ID, contact.Id);
                intent.PutExtra(ChatRoomActivity.CHAT_USER_ID, contact.NewId);
                intent.PutExtra(ChatRoomActivity.CHAT_FROM_USER_ID, Me);
                intent.PutExtra(ChatRoomActivity.AVATAR, contact.Avatar);
                intent.PutExtra(BaseActivity.ACTIONBAR_CHAT, true);
                intent.PutExtra(BaseActivity.ACTIVITY_TITLE, contact.FullName);
                intent.PutExtra(ChatRoomActivity.IS_GROUP, contact.IsGroup);
                StartActivity(intent);
            }
        }

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(recycler, progressBar, false);
        }

        public override void OnInternetConnected()
        {
            InitRequestsAsync(false);
        }

        /// <summary>
        /// Loads the chats the user has. On resume the list already shown is kept and refreshed
        /// in place (RefreshUnreadChats); otherwise it is loaded anew.
        /// </summary>
        async void InitRequestsAsync(bool isResume)
        {
            // The parameter chooses, not the field, so OnInternetConnected can force a full reload
            // by passing false.
            if (isResume)
            {
                RefreshUnreadChats();
                return;
            }

            string request;

            if (AppConstant.IsAppParent)
                request = string.Format(AppConstant.GetContactsHasMessageForParent, Me);
            else
                request = AppConstant.GetContactsHasMessage;

            var res = await HttpClientHelper.RequestWebApiAsync(this, request, RequestTypes.GetData);
            if (res.Success)
            {
                var chatModel = JsonConvert.DeserializeObject<ChatModel>(res.Content);
                // A reply without contacts gives an empty list, so later merges have a list to
                // work on.
                Contacts = chatModel.Contacts ?? new List<ContactModel>();
                InitViews();
                Utils.ShowHideViewWithAnimation(recycler, progressBar, true);
            }
            else if (!res.Online)
            {
                OnNoInternetConnected();
            }
            else
            {
                Utils.ShowAlert(this, res.Message, InteractiveAlertStyle.Error);
            }
        }

        public void OnMessageRecived()
        {
            // Posted to the UI thread before the list is touched. Once the first resume has run,
            // this merges rather than reloads.
            RunOnUiThread(() =>
            {
                InitRequestsAsync(isResume);
            });
        }
    }
}
