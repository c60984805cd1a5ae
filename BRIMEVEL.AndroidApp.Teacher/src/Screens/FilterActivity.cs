/*
 * Shows a searchable list of filter items fetched from the server for the type and parent given in
 * the Intent, and returns the tapped item to the caller as JSON in the result Intent. OnCreate
 * sets the layout and builds a title Bundle before calling the base so the toolbar is created,
 * then starts the request. A successful response fills the adapter, and typing in the search box
 * rebuilds the adapter from the stored response.
 */
using Android.App;
using Android.OS;
using Newtonsoft.Json;
using AndroidX.RecyclerView.Widget;
using System.Linq;
using System.Collections.Generic;
using System;
using Android.Content;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using Android.Widget;
using Android.Text;
using Java.Lang;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class FilterActivity : BaseActivity
    {
        /// <summary>
        /// Result extra that holds the tapped FilterModel, serialized with Json.NET.
        /// </summary>
        public const string SELECTED_ITEM_INTENT_KEY = "SelectedId";

        public const string FILTER_IS_MULTISELECT = "BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_IS_MULTISELECT";
        bool FilterIsMultiSelect;

        public const string FILTER_TYPE = "BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_TYPE";
        string FilterType;

        public const string FILTER_PARENT = "BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_PARENT";
        string FilterParent;

        RecyclerView recycler;
        ProgressBar progressBar;
        EditText txtSearch;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The layout must be set before base.OnCreate so the base class can find the toolbar
            // in it.
            SetContentView(Resource.Layout.activity_filter);

            FilterType = Intent.GetStringExtra(FILTER_TYPE);
            // A missing parent falls back to Guid.Empty in string form, so the request always has
            // a parent value.
            FilterParent = Intent.GetStringExtra(FILTER_PARENT) ?? System.Guid.Empty.ToString();
            FilterIsMultiSelect = Intent.GetBooleanExtra(FILTER_IS_MULTISELECT, false);

            string activityTitle = Intent.GetStringExtra(ACTIVITY_TITLE);
            // A missing or empty title falls back to the FindClasses string resource.
            activityTitle = string.IsNullOrEmpty(activityTitle) ? GetString(Resource.String.FindClasses) : activityTitle;
            // The title goes in a new Bundle because BaseActivity reads toolbar values from the
            // Bundle passed to base.OnCreate; the real saved state is not forwarded.
            Bundle bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, activityTitle);

            base.OnCreate(bundle);

            InitWidget();
            InitRequestsAsync();

            txtSearch.TextChanged += (s, e) =>
            {
                // Before a successful response there is nothing to filter. After it, matching is
                // case-sensitive on Title or Subtitle, and each change builds a new adapter from
                // the full response, so clearing the text restores all items.
                if (model?.Data != null)
                {
                    var filter = txtSearch.Text;
                    var list = model.Data.Where(x => x.Title.Contains(filter) || x.Subtitle.Contains(filter)).ToList();
                    InitViews(list);
                }
            };
        }
        private void InitWidget()
        {
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            txtSearch = FindViewById<EditText>(Resource.Id.txtSearch);
            FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.txtSearch_layout).Typeface = FontSystem.Get_iran_sans(this);
            recycler = FindViewById<RecyclerView>(Resource.Id.recycler);
            recycler.SetLayoutManager(new LinearLayoutManager(this));
            recycler.HasFixedSize = true;
        }
        async void InitRequestsAsync()
        {
            // A successful response replaces the list, an error shows an alert, and other statuses
            // leave the screen unchanged.
            var result = await BrimevelApp.Instance.SendRequestAsync<List<FilterModel>>(Resource.String.getData, RequestHelpers.GetData.FilterActivity(FilterType, FilterParent));
            switch (result.Status)
            {
                case Models.Result.Successfull:
                    model = result;

                    InitViews(model.Data);
                    // The academy picker is attached only after a successful load.
                    SetAcademySelectorProperties();
                    break;
                case Models.Result.Error:
                    Utils.ShowAlert(this, result.Message);
                    break;
            }
        }
        void InitViews(List<FilterModel> list)
        {
            adapter = new FilterAdapter(this, list);
            recycler.SetAdapter(adapter);
            // Every rebuild creates a new adapter, so the click handler is attached again each
            // time.
            adapter.OnClick += Adapter_OnClick;
        }
        void Adapter_OnClick(FilterModel obj)
        {
            var resultIntent = new Intent();
            // In multi-select mode the result is still Ok but carries no item extra.
            if (!FilterIsMultiSelect)
            {
                resultIntent.PutExtra(SELECTED_ITEM_INTENT_KEY, JsonConvert.SerializeObject(obj));
            }
            SetResult(Android.App.Result.Ok, resultIntent);
            Finish();
        }
        FilterAdapter adapter;
        OperationResult<List<FilterModel>> model;

        public override void GotToOffLineMode()
        {
            // Going offline cancels outstanding requests, then calls ShowHideViewWithAnimation
            // with false for the list and the progress bar.
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(recycler, progressBar, false);
        }
        public override void TestIsOnline()
        {
            // Re-checking connectivity resends the data request; on success the stored model and
            // the adapter are replaced.
            InitRequestsAsync();
        }
    }
}
