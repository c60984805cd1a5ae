/*
 * Lets the student pick a term and one of their classes, then opens ExtraclassActivity for that
 * class. One request returns every term and every class. The term spinner lists term titles, and
 * each selection filters the classes by TermId into termClasses, which also backs the class
 * spinner. Show reads the selected entry from termClasses, so both spinners must stay in the order
 * of the lists they were built from.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The term and class whose extra classes (workshops) the student wants to see: the terms and
    /// the student's classes come from GetExtraclass_Term_Class, a term narrows the classes, and
    /// Show opens ExtraclassActivity.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ExtraclassSelectTermActivity : BaseActivity
    {
        ExtraclassSelectTerm_ClassModel model;
        /// <summary>
        /// Starts empty, so pressing Show before the data arrives shows the toast instead of
        /// indexing into nothing.
        /// </summary>
        List<Models.Student.ClassModel> termClasses = new List<Models.Student.ClassModel>();
        Spinner spTerm, spClass;
        ProgressBar progressBar;
        View mainForm;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_extraclass_select_term);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.extraclass));
            base.OnCreate(bundle);

            spTerm = FindViewById<Spinner>(Resource.Id.spTerm);
            spClass = FindViewById<Spinner>(Resource.Id.spClass);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            mainForm = FindViewById(Resource.Id.mainForm);
            // The position indexes model.Terms directly, because the term adapter is built from
            // that list in the same order.
            spTerm.ItemSelected += (s, e) => ShowTermClasses(e.Position);
            FindViewById<Button>(Resource.Id.btnShow).Click += BtnShow_Click;

            InitRequestsAsync();
        }

        async void InitRequestsAsync()
        {
            var result = await HttpClientHelper.RequestWebApiAsync(this, AppConstant.GET_EXTRACLASS_CLASS_TERM, RequestTypes.GetData);
            if (!result.Success)
            {
                if (!result.Online)
                    OnNoInternetConnected();
                else
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
                return;
            }

            model = JsonConvert.DeserializeObject<ExtraclassSelectTerm_ClassModel>(result.Content);
            spTerm.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, model.Terms.Select(x => x.TermTitle).ToList());
            // Fills the class spinner for the first term right away instead of waiting for a
            // selection event.
            ShowTermClasses(0);
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        void ShowTermClasses(int termPosition)
        {
            // Guards against selection events that fire before the data arrives, or when there are
            // no terms.
            if (model == null || model.Terms.Count == 0)
                return;
            var termId = model.Terms[termPosition].TermId;
            // With terms A (TermId 1) and B (TermId 2), position 1 keeps only the classes whose
            // TermId is 2.
            termClasses = model.Classes.Where(x => x.TermId == termId).ToList();
            spClass.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, termClasses.Select(x => x.ClassTitle).ToList());
        }

        void BtnShow_Click(object sender, System.EventArgs e)
        {
            if (termClasses.Count == 0)
            {
                Utils.ToastShow(this, Resource.String.noClassForRegister);
                return;
            }
            // SelectedItemPosition is -1 when nothing is selected, and that case maps to the first
            // class.
            var selectedClass = termClasses[spClass.SelectedItemPosition < 0 ? 0 : spClass.SelectedItemPosition];
            var intent = new Intent(this, typeof(ExtraclassActivity));
            intent.PutExtra(ExtraclassActivity.CLASS_ID, selectedClass.ClassId);
            intent.PutExtra(ExtraclassActivity.TERM_ID, selectedClass.TermId);
            StartActivity(intent);
        }

        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
        }

        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }
    }
}
