/*
 * Shows the student's educational history from the portal and lets them add, edit, delete or copy
 * entries. A GET fills a list that InitViews binds to a recycler; tapping a row stores it in
 * selectedHistory and opens a menu dialog, whose taps come back through OnClick. Edits and deletes
 * go through SaveAsync, which reloads the whole list on success. The exception is a save made when
 * the OPEN_WORKBOOK extra is set, which opens the workbook screen and closes this one instead.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.SweetAlerts;
using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Fragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.EducationalHistory;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// Lists the student's past classes; choosing one shows its record in a dialog, whose edit and
    /// delete change it on the portal; the toolbar's button adds one. Opened from the workbook's
    /// prompt (OPEN_WORKBOOK), a saved row takes the student on to the workbook.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class EducationalHistoryActivity : BaseActivity, EducationalHistoryAdapter.IEducationalHistoryAdapter, IEducationalHistoryFragment
    {
        /// <summary>
        /// Key of a boolean intent extra that SaveAsync reads; when it is missing, it counts as
        /// false.
        /// </summary>
        public static string OPEN_WORKBOOK = "BRIMEVEL.AndroidApp.Student.Screens.EducationalHistoryActivity.OPEN_WORKBOOK";

        /// <summary>
        /// Null until the first successful GET, and replaced on every reload.
        /// </summary>
        private List<EducationalHistory> educationalHistories;
        /// <summary>
        /// Remembered after the menu dialog closes, so the later edit, delete and copy taps all act
        /// on the last row tapped.
        /// </summary>
        private EducationalHistory selectedHistory;

        private RecyclerView educationalHistoryRecycler;
        private ProgressBar progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                // The layout is set before base.OnCreate, and the title goes in a fresh bundle
                // rather than savedInstanceState.
                SetContentView(Resource.Layout.ac_educational_history);

                Bundle bundle = new Bundle();
                bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.act_notation_history));
                base.OnCreate(bundle);

                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
                BtnSubmit.SetImageResource(Android.Resource.Drawable.IcMenuEdit);
                // Passing null opens an empty form whose save sends ClassID 0, which creates a new
                // row.
                BtnSubmit.Click += (s, e) => ShowEditDialog(null);
                // Not awaited (async void), so failures after its first await escape this try
                // block.
                InitRequestsAsync();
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

        private async void InitRequestsAsync()
        {
            var res = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.GET_EDUCATIONAL_HISTORY, Models.RequestTypes.GetData);

            if (res.Success)
            {
                educationalHistories = JsonConvert.DeserializeObject<List<EducationalHistory>>(res.Content);

                // This also runs after every successful save or delete, rebuilding the adapter
                // with the new list.
                InitViews();
            }
            else if (!res.Online)
            {
                // Going offline leaves the progress bar showing; OnInternetConnected retries the
                // load.
                OnNoInternetConnected();
            }
            else
            {
                Utils.ShowAlert(this, res.Message, InteractiveAlertStyle.Error);
            }
        }

        private void InitViews()
        {
            try
            {
                // The recycler is looked up only after data arrives, so before that it is null.
                educationalHistoryRecycler = FindViewById<RecyclerView>(Resource.Id.educationalHistoryRecycler);
                educationalHistoryRecycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
                educationalHistoryRecycler.HasFixedSize = true;
                EducationalHistoryAdapter adapter = new EducationalHistoryAdapter(this, educationalHistories);
                educationalHistoryRecycler.SetAdapter(adapter);

                // Fades the recycler in over the progress bar once the data is bound.
                Utils.ShowHideViewWithAnimation(educationalHistoryRecycler, progressBar, true);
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

        public override void GotToOffLineMode()
        {
            // Cancels requests still in flight, so a late response cannot refill the list.
            BrimevelApp.Instance.CancelPendingRequests();
        }
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }

        /// <summary>
        /// Adapter callback; shows the chosen class's record.
        /// </summary>
        public void OnClickEducationalHistory(EducationalHistory model)
        {
            // Must be stored before showing the dialog, because OnClick reads it instead of taking
            // the row as an argument.
            selectedHistory = model;
            var transaction = SupportFragmentManager.BeginTransaction();
            EducationalHistoryDialogMenuFragment.Instance(model).Show(transaction, nameof(EducationalHistoryDialogMenuFragment));
        }

        /// <summary>
        /// The record's dialog passes its taps here; copy puts the record's text on the clipboard.
        /// </summary>
        public void OnClick(View view)
        {
            if (view.Id == Resource.Id.tvEdit && selectedHistory != null)
            {
                ShowEditDialog(selectedHistory);
            }
            else if (view.Id == Resource.Id.tvDelete && selectedHistory != null)
            {
                // The id goes into the URL of a GET with no body; row is null, so a delete never
                // opens the workbook and only reloads the list.
                SaveAsync(AppConstant.DELETE_EDUCATIONAL_HISTORY + selectedHistory.ClassID, Models.RequestTypes.GetData, null);
            }
            else if (view.Id == Resource.Id.tvCopy && selectedHistory != null)
            {
                var clipboard = (ClipboardManager)GetSystemService(ClipboardService);
                clipboard.PrimaryClip = ClipData.NewPlainText(selectedHistory.CompleteTitle, selectedHistory.CompleteTitle + "\n" + selectedHistory.CompleteSubTitle);
                Utils.ToastShow(this, Resource.String.Copied);
            }
        }

        /// <summary>
        /// The row's fields in a dialog; Save sends them (a new row when model is null).
        /// </summary>
        private void ShowEditDialog(EducationalHistory model)
        {
            var form = LayoutInflater.Inflate(Resource.Layout.dialog_educational_history, null);
            // Pairs each field id with its current value; for a new row every value is null, so
            // all fields start empty.
            var fields = new Dictionary<int, string>
            {
                { Resource.Id.etCourse, model?.Course },
                { Resource.Id.etClassTitle, model?.ClassTitle },
                { Resource.Id.etTeacher, model?.Teacher },
                { Resource.Id.etFromDate, model?.FromDate },
                { Resource.Id.etToDate, model?.ToDate },
                { Resource.Id.etLevel, model?.Level },
            };
            foreach (var field in fields)
                form.FindViewById<EditText>(field.Key).Text = field.Value;
            new AlertDialog.Builder(this)
                .SetTitle(GetString(Resource.String.act_notation_history))
                .SetView(form)
                .SetPositiveButton(GetString(Resource.String.Save), (s, e) =>
                {
                    // Reads the text when Save is tapped, so the user's edits are captured, not
                    // the values the form started with.
                    string Field(int id) => form.FindViewById<EditText>(id).Text;
                    var row = new EducationalHistory
                    {
                        ClassID = model?.ClassID ?? 0,
                        Course = Field(Resource.Id.etCourse),
                        ClassTitle = Field(Resource.Id.etClassTitle),
                        Teacher = Field(Resource.Id.etTeacher),
                        FromDate = Field(Resource.Id.etFromDate),
                        ToDate = Field(Resource.Id.etToDate),
                        Level = Field(Resource.Id.etLevel),
                    };
                    SaveAsync(AppConstant.SET_EDUCATIONAL_HISTORY, Models.RequestTypes.SendDataByDynamic, row);
                })
                .SetNegativeButton(GetString(Resource.String.cancel), (s, e) => { })
                .Show();
        }

        /// <summary>
        /// Sends a change and reads the history back; the first saved row from the workbook's
        /// prompt opens the workbook.
        /// </summary>
        private async void SaveAsync(string url, Models.RequestTypes type, object row)
        {
            var res = await HttpClientHelper.RequestWebApiAsync(this, url, type, row);
            // answer is null when the request failed, so the check below treats it the same as a
            // false result.
            var answer = res.Success ? JsonConvert.DeserializeObject<Models.DataBaseResult>(res.Content) : null;
            if (answer?.Result != true)
            {
                // Shows the server's message when there is one; otherwise it shows the transport
                // message.
                Utils.ShowAlert(this, answer?.Message ?? res.Message, InteractiveAlertStyle.Error);
                return;
            }
            Utils.ToastShow(this, answer.Message);
            // row is non-null only for saves, so the jump to the workbook happens after the first
            // successful add or edit on that path.
            if (row != null && Intent.GetBooleanExtra(OPEN_WORKBOOK, false))
            {
                StartActivity(new Intent(this, typeof(WorkBookActivity)));
                // Finishing removes this screen, so Back from the workbook does not return here.
                Finish();
                return;
            }
            // Reloads from the server instead of patching the list, so the screen shows what the
            // portal now holds.
            InitRequestsAsync();
        }
    }
}
