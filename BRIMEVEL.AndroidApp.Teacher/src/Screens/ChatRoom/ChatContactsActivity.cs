/*
 * Lists the chat contacts of the logged-in user, optionally within a group, filters them as the
 * user types, and opens a chat room when one is tapped unless private chat is blocked. OnCreate
 * reads the intent extras, passes the title to the base class, loads the user's own id from the
 * local database, finds the widgets, starts the contacts request and hooks up the search box.
 * Search results are cut from the full list kept in contacts after the request succeeds.
 * ChatLocalDB is a separate local store for chat messages, tracking which are still unsent and
 * which server id each one gets.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.TextField;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Adapters.Chat;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Exception = System.Exception;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChatContactsActivity : BaseActivity
    {
        #region Properties & Constructure
        /// <summary>
        /// Intent extra key for the group id; when it is absent the id is 0, and it is sent to the
        /// server as group_id.
        /// </summary>
        public const string GROUP_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.ChatContactsActivity.GROUP_ID";
        List<ContactModel> contacts;
        RecyclerView recycler;
        ProgressBar progressBar;
        EditText txtSearch;
        Models.ChatRoom.ChatModel model;
        string Me;
        private ContactsAdapter adapter;
        private long GroupId;
        private string activityTitle;
        /// <summary>
        /// Intent extra key; when it is true, tapping a contact does nothing.
        /// </summary>
        public static string BLOCK_PRIVATE_CHAT = "BLOCK_PRIVATE_CHAT";
        private bool blockPrivateChat;
        #endregion

        #region methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The layout is set before base.OnCreate runs, and base gets a new bundle that
                // carries only the title, not savedInstanceState.
                SetContentView(Resource.Layout.activity_chat_contacts);


                Bundle bundle = new Bundle();
                blockPrivateChat = Intent.GetBooleanExtra(BLOCK_PRIVATE_CHAT, false);
                activityTitle = Intent.GetStringExtra(ACTIVITY_TITLE);
                // A null or empty title extra falls back to the contacts string resource.
                activityTitle = string.IsNullOrEmpty(activityTitle) ? GetString(Resource.String.contacts) : activityTitle;
                bundle.PutString(ACTIVITY_TITLE, activityTitle);

                base.OnCreate(bundle);

                using (var db = new DB())
                {
                    // Takes Me from the first academy row marked IsLogin; it stays null when no
                    // row is logged in and is sent as my_id and as the chat sender id.
                    Me = db.Table<Tbl_Academy>().Where(x => x.IsLogin).Select(x => x.Me).FirstOrDefault();
                }

                GroupId = Intent.GetLongExtra(GROUP_ID, 0);
                // InitWidget must run first because InitRequestsAsync reaches recycler and
                // progressBar. InitRequestsAsync is not awaited, so the search handler is attached
                // while the request is still running.
                InitWidget();
                InitRequestsAsync();


                txtSearch.TextChanged += (s, e) =>
                {
                    try
                    {
                        // contacts stays null until a request succeeds, so typing before then
                        // changes nothing.
                        if (contacts != null)
                        {
                            string filter = txtSearch.Text;
                            // Case-sensitive substring match on FullName or UserType, with null
                            // fields treated as empty. An empty filter keeps every contact. For
                            // example "Teach" keeps UserType "Teacher" but not "teacher".
                            var newList = contacts.Where(x => (x.FullName ?? "").Contains(filter) || (x.UserType ?? "").Contains(filter)).ToList();
                            // Each keystroke builds and attaches a new adapter instead of updating
                            // the current one.
                            InitViews(newList);
                        }
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                };

            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        private void InitWidget()
        {
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            txtSearch = FindViewById<EditText>(Resource.Id.txtSearch);

            var top_inputSearch = FindViewById<TextInputLayout>(Resource.Id.top_txtSearch);
            top_inputSearch.Typeface = Helpers.FontSystem.Get_iran_sans(this);

            recycler = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recycler.SetLayoutManager(new LinearLayoutManager(this));
            recycler.HasFixedSize = true;
        }

        /// <summary>
        /// Sends my_id and group_id; on success the list is read from the app cache rather than
        /// from result.
        /// </summary>
        private async void InitRequestsAsync()
        {
            var data = new
            {
                my_id = Me,
                group_id = GroupId
            };
            var result = await AddNewRequestAsync(RequestType.GetChatContacts, data, this);

            if (result.State == RequestState.Success)
            {
                // The contacts are read back from the cache under this key, and header.Items holds
                // the list.
                var header = JsonItemHelper.DeserializeObject<List<ContactModel>>(BrimevelApp.Instance.Cache.Get("get_contacts_chat_list"));
                contacts = header.Items;
                InitViews(contacts);
            }

            // Runs on success and on failure alike, so the progress bar gives way to the recycler
            // either way.
            Utils.ShowHideViewWithAnimation(recycler, progressBar, false, false);
        }

        private void InitViews(List<ContactModel> list)
        {
            try
            {
                // The click handler is attached to each newly made adapter, so every filtered list
                // stays clickable.
                adapter = new ContactsAdapter(this, list);
                recycler.SetAdapter(adapter);
                adapter.OnContactClick += Adapter_OnContactClick;
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        private void Adapter_OnContactClick(ContactModel contact)
        {
            if (!blockPrivateChat)
            {
                var in_newChatRoom = new Intent(this, typeof(ChatRoomActivity));
                // The contact's Id is passed as the coded user id and NewId as the plain chat user
                // id, with Me as the sender.
                in_newChatRoom.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.ChatRoomActivity.CODED_CHAT_USER_ID", contact.Id);
                in_newChatRoom.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.ChatRoomActivity.CHAT_USER_ID", contact.NewId);
                in_newChatRoom.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom.ChatRoomActivity.CHAT_FROM_USER_ID", Me);
                in_newChatRoom.PutExtra("CHAT_USER_PICTURE", contact.Avatar);
                in_newChatRoom.PutExtra(BaseActivity.ACTIVITY_TITLE, contact.FullName);
                in_newChatRoom.PutExtra(BaseActivity.ACTIONBAR_CHAT, true);
                // ClearTop clears any activities above an existing ChatRoomActivity in the task
                // instead of stacking another one.
                in_newChatRoom.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                StartActivity(in_newChatRoom);
            }
        }

        public override void GotToOffLineMode()
        {
            try
            {
                // Cancels pending requests for the whole app, not just this screen, then hides the
                // progress bar with an extra argument of 333.
                BrimevelApp.Instance.CancelPendingRequests();
                Utils.ShowHideViewWithAnimation(recycler, progressBar, false, false, 333);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        public override void TestIsOnline()
        {
            // Runs the contacts request again, which rebuilds the list if it succeeds.
            InitRequestsAsync();
        }
        #endregion
    }

    /// <summary>
    /// Each method opens and disposes its own DB connection and catches every exception, reporting
    /// failure as null, 0 or false instead.
    /// </summary>
    class ChatLocalDB
    {
        public ChatLocalDB()
        {
            try
            {
                using (var database = new DB())
                {
                    // Makes sure the Tbl_Chat table exists before the other methods use it; if
                    // this fails, the error is ignored.
                    database.CreateTable<Tbl_Chat>();
                }
            }
            catch { }
        }

        public List<Tbl_Chat> GetUnsendChats(long fromId, bool isGroup)
        {
            try
            {
                using (var db = new DB())
                {
                    // A fromId of 0 matches any sender; only rows not yet marked Sent and with the
                    // same IsGroup are returned. Null means failure, while an empty list means no
                    // unsent rows.
                    return db.Table<Tbl_Chat>().Where(x => (fromId == 0 || x.FromId == fromId) && !x.Sent && x.IsGroup == isGroup).ToList();
                }
            }
            catch
            {
                return null;
            }
        }

        public long InsertLocalDB(Models.ChatRoom.ChatRoomModel chatItem, string attachFile = null)
        {
            try
            {
                using (var database = new DB())
                {
                    var item = new Tbl_Chat()
                    {
                        AttachedFile = attachFile ?? chatItem.AttachedFile,
                        Date = chatItem.Date,
                        Time = chatItem.Time,
                        Text = chatItem.Text,
                        ChatType = chatItem.ChatType,
                        FromId = chatItem.FromId,
                        ServerChatId = chatItem.ID,
                        IsGroup = chatItem.IsGroup
                    };
                    database.Insert(item);
                    // Returns the local Id as read after Insert; a return of 0 means the insert
                    // failed.
                    return item.Id;
                }
            }
            catch
            {
                return 0;
            }
        }

        public bool Delete(long localId)
        {
            try
            {
                using (var database = new DB())
                {
                    database.Delete<Tbl_Chat>(localId);
                    // false is returned only when an exception is thrown.
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public bool SetSent(long localId, long serverId)
        {
            try
            {
                using (var database = new DB())
                {
                    // Single throws when no row has localId, which ends in false. Setting Sent
                    // stops GetUnsendChats from returning this row.
                    var item = database.Table<Tbl_Chat>().Single(x => x.Id == localId);
                    item.Sent = true;
                    item.ServerChatId = serverId;
                    database.Update(item);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public Tbl_Chat AttachedFile(long localId)
        {
            try
            {
                using (var database = new DB())
                {
                    // Returns the whole row, not just the file; null when no row or more than one
                    // row matches, since Single throws.
                    var item = database.Table<Tbl_Chat>().Single(x => x.Id == localId);
                    return item;
                }
            }
            catch
            {
                return null;
            }
        }

        public Tbl_Chat AttachedFileByServerId(long serverId)
        {
            try
            {
                using (var database = new DB())
                {
                    // SingleOrDefault gives null when there is no match; more than one match
                    // throws and also ends in null.
                    var item = database.Table<Tbl_Chat>().SingleOrDefault(x => x.ServerChatId == serverId);
                    return item;
                }
            }
            catch
            {
                return null;
            }

        }

        internal void UpdateAttachedFileName(long id, string attachedFile)
        {
            try
            {
                using (var database = new DB())
                {
                    var i = database.Table<Tbl_Chat>().Single(x => x.Id == id);
                    // Swaps only the file-name part of the stored path, so "/files/a.jpg" with
                    // "b.jpg" becomes "/files/b.jpg". A missing row or a null path leads to an
                    // exception, which is ignored.
                    i.AttachedFile = i.AttachedFile.Replace(System.IO.Path.GetFileName(i.AttachedFile), attachedFile);
                    database.Update(i);
                }
            }
            catch
            {

            }
        }
    }
}
