/*
 * Shows the files attached to one class session in a list and opens a tapped file in an external
 * app. The session (as JSON) and an entry id arrive in the fragment's Arguments. OnCreateView
 * parses them, binds the views, then starts the asynchronous download in GetSessionFile. InitView
 * builds the recycler adapter and sets the important-file banner only when the server returns at
 * least one file, so on a failure or an empty result the list has no adapter and no click handler.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Teacher.Adapters.OfflineClass;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.OfflineClass.Fragment
{
    public class EducationalFilesFrag : AndroidX.Fragment.App.DialogFragment
    {
        View view;

        /// <summary>
        /// Starts empty in InitWidget and is replaced by the server list just before InitView hands
        /// it to the adapter.
        /// </summary>
        private List<TermOfSessionFileModel> fileSessionList;
        private EducationalFileAdapter educationalAdapter;
        private RecyclerView rvFile;
        private TermOfSessionModel currentSession;
        private WelnenexTextView tvNoData;
        private RelativeLayout rlImportantFile;
        private string entryId;

        string mParam;

        /// <summary>
        /// Used when Android re-creates the fragment; OnCreateView then reads the saved Arguments.
        /// </summary>
        public EducationalFilesFrag()
        {
        }

        /// <summary>
        /// Stores the bundle as Arguments so it is kept when Android re-creates the fragment
        /// through the parameterless constructor. OnCreateView parses the same keys again and
        /// overwrites these fields.
        /// </summary>
        public EducationalFilesFrag(Bundle bundle)
        {
            Arguments = bundle;
            this.mParam = bundle.GetString("currentSession");
            this.entryId = bundle.GetString("EntryId");
            currentSession = JsonConvert.DeserializeObject<TermOfSessionModel>(mParam);
        }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.ActivityOffline_frag_educationalFiles, container, false);

            if (Arguments != null)
            {
                string mParam = Arguments.GetString("currentSession");
                currentSession = JsonConvert.DeserializeObject<TermOfSessionModel>(mParam);
                entryId = Arguments.GetString("EntryId");
            }

            InitWidget();

            GetSessionFile();

            return view;
        }

        void InitWidget()
        {
            fileSessionList = new List<TermOfSessionFileModel>();
            rvFile = view.FindViewById<RecyclerView>(Resource.Id.rvEducationalFiles_activityOffline);
            tvNoData = view.FindViewById<WelnenexTextView>(Resource.Id.tvNoData_educationalFile);
            rlImportantFile = view.FindViewById<RelativeLayout>(Resource.Id.rlImportantFile);
        }

        private void InitView()
        {
            // The banner is set only here, so it keeps its layout default when no files load.
            if(currentSession.ImportantFile  )
            {
                rlImportantFile.Visibility = ViewStates.Visible;
            }
            else
            {
                rlImportantFile.Visibility = ViewStates.Gone;
            }

            rvFile.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            rvFile.HasFixedSize = true;
            // The adapter is created after GetSessionFile has replaced fileSessionList, so it
            // receives the downloaded items rather than the empty list from InitWidget.
            educationalAdapter = new EducationalFileAdapter(Activity, fileSessionList);
            educationalAdapter.ItemClick += EducationalAdapter_ItemClick;
            rvFile.SetAdapter(educationalAdapter);
        }

        private void EducationalAdapter_ItemClick(TermOfSessionFileModel model)
        {
            OpenUrl(model.FilePath);
        }

        private void OpenUrl(string path)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse(path);
            // The stored path is parsed unchanged into an ACTION_VIEW intent, so the system picks
            // a handling app from the URI.
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        public async void GetSessionFile()
        {
            try
            {
                string Path = $"Api/Teacher/Select_TermOfSessionFile?TermOfSessionId={currentSession.Id}&EntryId={entryId}";
                Result result = await HttpClientHelper.RequestWebApiAsync(Activity, Path, RequestTypes.GetData);

                // There are two failure layers: result.Success covers the web call and
                // operationResult.Success covers the server's own verdict. Either one shows its
                // message and stops.
                if (!result.Success)
                {
                    Utils.ToastShow(Activity, result.Message, true);
                    return;
                }

                var operationResult = JsonConvert.DeserializeObject<TermOfSessionOperationResult<List<TermOfSessionFileModel>>>(result.Content);

                if (!operationResult.Success)
                {
                    Utils.ToastShow(Activity, operationResult.Message, true);
                    return;
                }
                // A null list counts as empty: Items?.Count gives null and ?? 0 turns it into 0,
                // so only the no-data text is shown.
                if ((operationResult.Items?.Count ?? 0) == 0)
                {
                    tvNoData.Visibility = ViewStates.Visible;
                    return;
                }
                fileSessionList = operationResult.Items;
                InitView();

            }
            catch (Exception e)
            {
                // Exceptions, including JSON parse errors, are logged with no message to the user.
                ErrorManager.AddLog(e, "");
            }
        }
    }
}
