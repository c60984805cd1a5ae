/*
 * Lists queued SMS messages for the teacher, fetched from the web API ten at a time and shown in a
 * RecyclerView. OnCreateView finds the widgets and starts the first request without awaiting it.
 * Each later page is requested by the adapter's scroll-end event and appended to the shared items
 * list until a short page marks the end. Reload restarts from page 1 and GotToOffLineMode cancels
 * pending requests and shows the offline state. Both do nothing until the view has been created.
 * The fields page, items, isAllDataLoaded and isLoadingMore carry the paging state between these
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.SweetAlerts;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Helpers.Delegates;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Exception = System.Exception;
using Thread = System.Threading.Thread;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    [Android.App.Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]

    public class MessagesFragment : Fragment , IMyFragment
    {
        public static string MESSAGE_ID = "BRIMEVEL.AndroidApp.Teacher.Screens.MessagesActivity.MESSAGE_ID";
        /// <summary>
        /// perPage is both the page size sent to the API and the threshold for spotting the last
        /// page. page is 1-based.
        /// </summary>
        int     perPage               = 10; int page                = 1;
        /// <summary>
        /// Stays null until the first successful response. A non-null list with page 1 is what
        /// marks a reload in InitRequestsAsync.
        /// </summary>
        List<MessagesModel> items   = null;
        RecyclerView rv;
        ProgressBar progressBar;
        Context context;
        private View view;
        /// <summary>
        /// Set once OnCreateView has run. Reload and GotToOffLineMode check it because the widgets
        /// are null before then.
        /// </summary>
        private bool loaded;
        private ProgressBar progressLoadMore;
        private WelnenexTextView noDataForm;
        private bool isAllDataLoaded;
        private bool isLoadingMore;
        public MessagesFragment(Context context)
        {
            this.context = context;
        }

        public MessagesFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When Android creates the fragment through the parameterless constructor, context is
            // null, so the attached Context is used instead.
            context = context ?? Context;
        }

       

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.activity_messages, container, false);
            var toolbar = view.FindViewById<Toolbar>(Resource.Id.toolbar);
            if (toolbar != null)
                toolbar.Visibility = ViewStates.Gone;


            InitWidget();
            // The task is started but not awaited. The view returns and loaded becomes true while
            // the request is still running, and exceptions are caught inside the method.
            InitRequestsAsync().GetAwaiter();
            loaded = true;
            return view;
        }

        void InitWidget()
        {
            noDataForm           = view.FindViewById<WelnenexTextView>(Resource.Id.noDataForm);
            progressBar          = view.FindViewById<ProgressBar>(Resource.Id.progressBar);
            progressLoadMore     = view.FindViewById<ProgressBar>(Resource.Id.progressLoadMore);
            rv                   = view.FindViewById<RecyclerView>(Resource.Id.rv);
            rv.SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Vertical, false));
            rv.HasFixedSize      = true;
        }


     
        public async Task InitRequestsAsync()
        {
            try
            {



                // Without page access, an error alert and the no-data view are shown and no
                // request is sent.
                if (!AccessPageHelper.CanOpen("MessagesFragment"))
                {
                    Utils.ShowAlert(Activity, Resources.GetString(Resource.String.PermissionError), Resources.GetString(Resource.String.PermissionErrorDetail), InteractiveAlertStyle.Error);
                    Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hideProgress: true);
                    return;

                }

                // Reached only on a reload, where items already exists and page was reset to 1.
                // The list is replaced and the adapter detached, so the first page builds a fresh
                // adapter. On the very first load items is null and this is skipped.
                if(items != null && page == 1)
                {
                    items = new List<MessagesModel>();
                    rv.SetAdapter(null);
                    noDataForm.Alpha = 0;
                    progressBar.Alpha = 1;
                    progressBar.Visibility = ViewStates.Visible;
                    Utils.ShowHideViewWithAnimation(rv, progressBar, hideProgress: false);
                }


                // For the second page the query becomes Page=2&PerPage=10.
                Result result                   = await HttpClientHelper.RequestWebApiAsync(string.Format("Api/Teacher/QueueSMSs/?Page={0}&PerPage={1}", page, perPage), RequestTypes.GetData);
                if (result.Success)
                {
                    var messages                = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MessagesModel>>(result.Content);
                    // Null deserialized content is treated as no data.
                    if (messages == null)
                    {
                        Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hideProgress: true);
                        return;
                    }
                
                
                    // A short page is the last one: 7 items is less than 10, so further scroll-end
                    // loads stop. An exactly full page leaves the flag false, so one more request
                    // is made, and it may return 0 items.
                    if (messages.Count == 0 || messages.Count < perPage)//اگر تمام داده لود شده بود مقدار گرفتن داده را نامعتبر می کنیم            
                        isAllDataLoaded = true;
                    
                    items = items ?? new List<MessagesModel>();
                    items.AddRange(messages);
                    if (messages.Any())
                    {
                        // More than perPage items means a later page was appended to an adapter
                        // that already exists. For example, 10 old plus 10 new gives 20, so 10
                        // rows are inserted starting at index 10. Otherwise this is the first page
                        // and InitViews builds the adapter.
                        if (items.Count > perPage)
                        {
                            MessagesAdapter adapter = (MessagesAdapter)rv.GetAdapter();
                            adapter.NotifyItemRangeInserted(items.Count - messages.Count, messages.Count);
                        }
                        else
                            InitViews();
                        
                    }
                    else if(items.Count == 0)
                        Utils.ShowHideViewWithAnimation(noDataForm, progressBar, hideProgress: true);


                }
                else
                {
                    // Offline shows the offline state and a no-internet toast. An online failure
                    // toasts the server's message.
                    if (!result.Online)
                    {
                        Utils.ShowHideViewWithAnimation(rv, progressBar, true, gotOffline: true);
                        Utils.ToastShow(context, Resource.String.NoInternet, true);
                    }
                    else Utils.ToastShow(context, result.Message, true);
                }
            }
            catch(Java.Lang.Exception ex)
            {
                // Failures are only logged, and no view is changed here.
                ErrorManager.AddLog(ex);
            }
            catch(Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        void InitViews()
        {
            try
            {
                MessagesAdapter adapter  = new MessagesAdapter(context, items);
                // The adapter's scroll-end event is what drives loading of every page after the
                // first.
                adapter.OnScrollEnded   += Adapter_OnScrollEnded;


                Animation animation = AnimationUtils.LoadAnimation(context, Resource.Animation.layout_animation_from_bottom);
                rv.LayoutAnimation = new LayoutAnimationController(animation);

                rv.SetAdapter(adapter);

                // The progress bar is swapped for the list only for the first page.
                if (page == 1)
                {

                    Utils.ShowHideViewWithAnimation(rv, progressBar, hideProgress: true, dur: 333);
                }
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


        /// <summary>
        /// Page number is rebuilt from the item count so it stays in step with what was really
        /// received: 20 items gives page 2, then incremented to 3. Scroll-end events while a page
        /// request is in flight are ignored.
        /// </summary>
        private async void Adapter_OnScrollEnded()
        {

            // اگر همه داده ها لود نشده بود اقدام به لود کردن بیشتر می کنیم
            if (!isAllDataLoaded && !isLoadingMore)
            {
                isLoadingMore = true;

                // With items null this yields page 0, then 1 after the increment.
                page                       = items == null ? 0 : items.Count / perPage;
                page++;

                progressLoadMore.Visibility = ViewStates.Visible;
                await InitRequestsAsync();
                // Cleared only after the request finishes, so scroll-end events during the request
                // are ignored.
                isLoadingMore = false;
                progressLoadMore.Visibility = ViewStates.Gone;
            }

        }
     

        public void Reload()
        {
            if (loaded)
            {
                // items is kept, so the next request takes the reset branch that clears the list
                // and the adapter.
                page = 1;
                isAllDataLoaded = false;
                InitRequestsAsync().GetAwaiter();
            }
        }

        public void GotToOffLineMode()
        {
            if (loaded)
            {
                // Cancels in-flight requests through the app instance before switching the view to
                // its offline state.
                BrimevelApp.Instance.CancelPendingRequests();
                Utils.ShowHideViewWithAnimation(rv, progressBar, hideProgress: false, gotOffline: true);
            }
        }


       
    }
}
