/*
 * Lists the teacher's current classes. OnCreateView inflates the layout, binds the widgets and
 * starts the web request without waiting for it. InitRequestsAsync checks page access, calls the
 * current-class endpoint and deserializes the JSON into classes, then hands them to InitViews or
 * shows the no-data text; failures show a toast. InitViews binds the adapter and opens
 * ClassHomeTabActivity for a tapped class. The loaded flag, set once the view exists, gates Reload
 * and GotToOffLineMode so early calls do not touch widgets that have not been found yet.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;
using Android.SweetAlerts;

using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    public class FragmentCurrentClass : Fragment, IMyFragment
    {
        #region Parameters Of Class

        /// <summary>
        /// Null until a response has been deserialized; InitRequestsAsync treats a non-null value
        /// as a reload and clears the old list first.
        /// </summary>
        List<CurrentClassModel> classes;
        RecyclerView recycler;
        ProgressBar mainProgressBar;
        Context context;
        View view;
        /// <summary>
        /// Set at the end of OnCreateView; while it is false, Reload and GotToOffLineMode do
        /// nothing because the widget fields are still null.
        /// </summary>
        bool loaded = false;

        CurrentClassAdapter adapter;
        WelnenexTextView noDataForm;
        #endregion

        #region CTOR
        /// <summary>
        /// Used when Android re-creates the fragment; OnCreateView then takes Fragment.Context.
        /// </summary>
        public FragmentCurrentClass()
        {
        }

        /// <summary>
        /// A context passed here is kept; OnCreateView falls back to Fragment.Context only when
        /// this is null.
        /// </summary>
        public FragmentCurrentClass(Context context)
        {
            this.context = context;
        }
        #endregion

        #region Methods Of Class
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (this.context == null)
                this.context = this.Context;
            this.view = inflater.Inflate(Resource.Layout.fragment_current_class, container, false);

            InitWidget();
            // The task is not awaited, so OnCreateView returns at once and the list appears when
            // the request finishes. InitRequestsAsync catches its own exceptions.
            InitRequestsAsync().GetAwaiter();
            loaded = true;

            return this.view;
        }
        /// <summary>
        /// Finds the widgets and stores them in fields that InitRequestsAsync and InitViews use, so
        /// it has to run before them. The top toolbar is hidden when the layout has one.
        /// </summary>
        private void InitWidget()
        {
            try
            {
                var toolbar = this.view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_top);
                if (toolbar != null)
                    toolbar.Visibility = ViewStates.Gone;

                noDataForm = this.view.FindViewById<Widgets.WelnenexTextView>(Resource.Id.no_data_form_);
                this.mainProgressBar = this.view.FindViewById<ProgressBar>(Resource.Id.main_progress_bar);
                this.recycler = this.view.FindViewById<RecyclerView>(Resource.Id.recycleView_Contents);

                this.recycler.SetLayoutManager(new LinearLayoutManager(this.context, RecyclerView.Vertical, false));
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
        public async Task InitRequestsAsync()
        {
            try
            {

                //Permission
                if(AccessPageHelper.CanOpen("FragmentCurrentClass") == false)
                {
                    // Access is denied: a warning is shown, the no-data text replaces the progress
                    // bar, and no request is sent.
                    Utils.ShowAlert(Activity, Resources.GetString(Resource.String.GlobalMessageSearchAndUpdate_Message_AccessDenied), 
                        Resources.GetString(Resource.String._APP_OR_SETTING_Text_Warning), InteractiveAlertStyle.Warning);

                    Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true);
                    return;
                }
                
                // A previous load exists: the old rows are cleared and the progress bar is brought
                // back before fetching again.
                if(this.classes != null)
                {
                    //Remove Adapter
                    this.recycler.SetAdapter(null);

                    //Ready ProgressBar
                    this.noDataForm.Alpha = 0.0f;
                    this.mainProgressBar.Alpha = 1.0f;
                    this.mainProgressBar.Visibility = ViewStates.Visible;

                    Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, false, false);
                }

                Models.Result result = await HttpClientHelper.RequestWebApiAsync
                    (AppConstant.GET_CURRENT_CLASS, RequestTypes.GetData, null, null, true, false, false);

                if (result.Success)
                {
                    var response_data = result.Content;
                    this.classes = JsonConvert.DeserializeObject<List<CurrentClassModel>>(response_data);

                    // A null or empty list shows the no-data text instead of an empty
                    // RecyclerView.
                    if (this.classes != null && this.classes.Count > 0)
                        this.InitViews();
                    else
                        Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true, false);
                }
                else
                {
                    // With no connection, the recycler is shown again along with an
                    // internet-status toast; any other failure only toasts the message from the
                    // result.
                    if (result.Online == false)
                    {
                        Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, true);
                        Utils.ToastShow(this.context, Resource.String.GlobalMessageError_CheckInternetStatus);
                    }
                    else
                        Utils.ToastShow(this.context, result.Message);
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
        }

        private void InitViews()
        {
            try
            {
                // A new adapter is made on every successful load, so the click handler below is
                // attached once per adapter rather than stacking.
                this.adapter = new CurrentClassAdapter(this.context, this.classes);
                this.recycler.SetAdapter(this.adapter);

                this.adapter.OnCurrentClassClick += delegate (CurrentClassModel model)
                {
                    Intent intent = new Intent(this.Context, typeof(ClassHomeTabActivity));
                    intent.PutExtra(ClassHomeTabActivity.CLASS_ID, model.ClassId);

                    // The title extra carries both title and id; for example, title "Math" and id
                    // 12 give "Math - 12".
                    var classNExtraID = model.ClassTitle + " - " + model.ClassId;
                    intent.PutExtra(ClassHomeTabActivity.CLASS_TITLE, classNExtraID);

                    //Send end date of class to activity
                    intent.PutExtra(ClassHomeTabActivity.CLASS_END_DATE, model.EndDate);

                    // Started through the host activity, so the result comes back to the
                    // activity's OnActivityResult with this request code, not to this fragment.
                    this.Activity.StartActivityForResult(intent, ClassHomeTabActivity.REQUEST_CODE_OPEN_ClassHomeTabActivity);
                };

                Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, true, false); 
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
        #endregion

        #region Imp Methods
        /// <summary>
        /// Reruns the whole request, access check included; the returned task is not awaited.
        /// </summary>
        public void Reload()
        {
            if(this.loaded)
                this.InitRequestsAsync();
        }
        /// <summary>
        /// Cancels pending requests through the app instance and switches the recycler and progress
        /// bar through ShowHideViewWithAnimation, but only after the view has been built.
        /// </summary>
        public void GotToOffLineMode()
        {
            if(this.loaded)
            {
                BrimevelApp.Instance.CancelPendingRequests();
                Utils.ShowHideViewWithAnimation(recycler, mainProgressBar, false, true);
            }
        }
        #endregion
    }
}
