/*
 * Shows the contacts the logged-in user can chat with and opens a private chat room when one is
 * tapped. OnCreate reads the caller's options from the Intent and the current user's id from the
 * local database, then starts the contact request; when it returns, the full list is kept in
 * contacts and drawn through a fresh adapter. Each search keystroke filters that kept list and
 * redraws it. Going offline cancels pending requests, and reconnecting simply repeats the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters.Chat;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using AndroidX.RecyclerView.Widget;

namespace BRIMEVEL.AndroidApp.Student.Screens.ChatRoom
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
    public class ChatContactsActivity : BaseActivity
    {
        /// <summary>
        /// Intent extra key for the group whose contacts are listed; the key is namespaced by the
        /// full class path.
        /// </summary>
        public const string GROUP_ID = "BRIMEVEL.AndroidApp.Student.Screens.ChatRoom.ChatContactsActivity." + nameof(GROUP_ID);
        /// <summary>
        /// Full, unfiltered result of the last successful request; stays null until then, so
        /// searching before the load ends has no effect.
        /// </summary>
        List<ContactModel> contacts = null;
        RecyclerView recycler;
        ProgressBar progressBar;
        EditText txtSearch;

        Models.ChatRoom.ChatModel model;
        string Me;
        ContactsAdapter adapter;
        long GroupId;

        string activityTitle;
        public static string BLOCK_PRIVATE_CHAT = nameof(BLOCK_PRIVATE_CHAT);

        /// <summary>
        /// When true, the request is told to block private chat and taps on contacts open nothing.
        /// </summary>
        bool blockPrivateChat;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                SetContentView(Resource.Layout.Chat_Contact);
                // A new bundle rather than savedInstanceState goes to the base class, so the title
                // set here is what it receives.
                Bundle bundle = new Bundle();

                blockPrivateChat = Intent.GetBooleanExtra(BLOCK_PRIVATE_CHAT, false);
                activityTitle = Intent.GetStringExtra(ACTIVITY_TITLE);
                // Falls back to the localized contacts title when the caller sent no title or an
                // empty one.
                activityTitle = string.IsNullOrEmpty(activityTitle) ? Resources.GetString(Resource.String.ContactsTitle) : activityTitle;
                bundle.PutString(ACTIVITY_TITLE, activityTitle);

                base.OnCreate(bundle);
                using (DB db = new DB())
                {
                    // Takes the id of the row marked as logged in; with no such row Me stays null
                    // and is still sent with the request.
                    Me = db
                     .Table<Tbl_Academy>()
                     .Where(x => x.IsLogin)
                     .Select(x => x.Me).FirstOrDefault();
                }
                // Without the extra, GroupId is 0.
                GroupId = Intent.GetLongExtra(GROUP_ID, 0);
                InitWidget();

                InitRequestsAsync();

                txtSearch.TextChanged += (s, e) =>
                {
                    try
                    {
                        if (contacts!=null)
                        {
                          var filter=  txtSearch.Text;
                            // string.Contains is case-sensitive and an empty filter matches
                            // everyone, so clearing the box restores the full list; a contact is
                            // kept if either its name or its user type holds the text.
                            var matches = contacts.Where(x => (x.FullName ?? "").Contains(filter) || (x.UserType ?? "").Contains(filter)).ToList();
                            InitViews(matches);
                        }
                    }
                    catch (Java.Lang.Exception exp) { ErrorManager.AddLog(exp); }
                    catch (Exception exp) { ErrorManager.AddLog(exp); }
                };
            }
            catch (Java.Lang.Exception exp) { ErrorManager.AddLog(exp); }
            catch (Exception exp) { ErrorManager.AddLog(exp); }
        }

        private void InitWidget()
        {
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            txtSearch = FindViewById<EditText>(Resource.Id.txtName);
            FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.tilName).Typeface = Helpers.FontSystem.Get_iran_sans(this);
            recycler = FindViewById<RecyclerView>(Resource.Id.chat_contact);
            recycler.SetLayoutManager(new LinearLayoutManager(this));
            recycler.HasFixedSize = true;
        }



        /// <summary>
        /// Declared async void, so callers cannot await it; OnInternetConnected calls it again to
        /// retry.
        /// </summary>
        private async void InitRequestsAsync()
        {
            // The three arguments go to the service exactly as read in OnCreate.
            var res = await WebServices.Chat.GetContacts(Me, blockPrivateChat,GroupId);
            if (res.Ok)
            {
                contacts = JsonConvert.DeserializeObject<List<ContactModel>>(res.Response.ToString());

                InitViews(contacts);
                // The list takes the progress bar's place once the contacts have come.
                Utils.ShowHideViewWithAnimation(recycler, progressBar, true);
            }
            else
            {
                // On failure the list stays hidden and the retry button is shown with the failed
                // result.
                Utils.ShowHideViewWithAnimation(recycler, progressBar, false);
                ShowReTryBtn(res);
            }
        }


        void InitViews(List<ContactModel> list)
        {
            try
            {
                // A new adapter is built for every list passed in, so the click handler must be
                // attached to each one again.
                adapter = new ContactsAdapter(this, list, false);
                recycler.SetAdapter(adapter);
                adapter.OnContactClick += Adapter_OnContactClick;
            }
            catch (Java.Lang.Exception exp) { ErrorManager.AddLog(exp); }
            catch (Exception exp) { ErrorManager.AddLog(exp); }
        }

        private void Adapter_OnContactClick(ContactModel contact)
        {
            if (!blockPrivateChat)
            {
                // SingleTop with ClearTop makes an existing chat room on the stack come to the
                // front, dropping any screens above it, instead of a second one being stacked.
                Intent iToChatRoom = new Intent(this, typeof(ChatRoomActivity));
                iToChatRoom.PutExtra(ChatRoomActivity.CODED_CHAT_USER_ID, contact.Id);
                // The contact's NewId is sent as the chat user id and also as the image signature
                // id, while Id goes as the coded id.
                iToChatRoom.PutExtra(ChatRoomActivity.CHAT_USER_ID, contact.NewId);
                iToChatRoom.PutExtra(ChatRoomActivity.CHAT_FROM_USER_ID, Me);
                iToChatRoom.PutExtra(CIRCLE_IV_IMAGE_SIG_ID, contact.NewId);
                iToChatRoom.PutExtra(ACTIVITY_TITLE, contact.FullName);
                iToChatRoom.PutExtra(ACTIONBAR_CHAT, true);
                iToChatRoom.PutExtra(ChatRoomActivity.AVATAR, contact.Avatar);


                iToChatRoom.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);

                StartActivity(iToChatRoom);
            }
        }

        public override void GotToOffLineMode()
        {
            try
            {
                BrimevelApp.Instance.CancelPendingRequests();
                // Uses the same hide call as a failed load.
                Utils.ShowHideViewWithAnimation(recycler, progressBar, false);
            }
            catch (Java.Lang.Exception exp) { ErrorManager.AddLog(exp); }
            catch (Exception exp) { ErrorManager.AddLog(exp); }
        }

        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
    }
}
