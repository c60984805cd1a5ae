/*
 * Lists the current person's tuition payments, filtered by a date range and an optional term.
 * Dates are kept as year/month/day strings in the Persian calendar. The quick filters, the two
 * date pickers and the term chosen in FilterActivity all update fromDate, toDate or the term id
 * and then call ReloadAsync. ReloadAsync clears the items, shows progress and reruns
 * InitRequestsAsync. The term id lives in btnSelectTerm.Tag, where Guid.Empty means no term. The
 * collapsible filter panel keeps its full height in llFilter.Tag and its open state in
 * llFilterTitle.Tag. Tapping a row opens DialogFragTuitionDetail.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Adapters.Teachers;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TuitionDetailsActivity : BaseActivity
    {
        string TAG = "BRIMEVEL.AndroidApp.Teacher.Screens.TuitionDetailsActivity";
        List<TuitionDetailsNewModel> items;
        RecyclerView rv;
        ProgressBar progressBar;
        WelnenexTextView noDataForm;

        public const int MenuId = Resource.Id.menuTuitionDetails;

        /// <summary>
        /// This code is passed to StartActivityForResult and matched again in OnActivityResult to
        /// recognise the term picker's result.
        /// </summary>
        private const int SelectTermRequestCode = 59;

        string fromDate;
        string toDate;
        /// <summary>
        /// This is read once when the activity is created, and every quick filter derives its range
        /// from that snapshot.
        /// </summary>
        string currentDate = PreferencesManager.ServerDate;
        LinearLayout llFilter;
        LinearLayout llFilterTitle;

        CardView btnSelectTerm;
        TextView tvSelectTerm;

        TextView tvSelectClass;

        CardView btnPreMonth;
        CardView btnCurrentMonth;
        CardView btnCurrentYear;

        ImageView btnFromDate;
        ImageView btnToDate;
        ImageView btnArrow;

        TextView tvToDate;
        TextView tvFromDate;
        TextView tvFilterTitle;

        ImageView ivClearFilterTerm;

        string priceUnit;
        protected override  void OnCreate(Bundle? savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_TuitionDetails);

            var b = new Bundle();
            b.PutString(ACTIVITY_TITLE, GetString(Resource.String.TuitionPayment));
            base.OnCreate(b);
            InitWidget();

            // The request is started without being awaited. It must follow InitWidget, which sets
            // the term tag and, through SetDate, fromDate and toDate.
            InitRequestsAsync().GetAwaiter();
        }

        private async Task InitRequestsAsync()
        {
            // A Guid.Empty tag is sent as an empty term id, meaning no term filter.
            var termId = btnSelectTerm.Tag.ToString();
            var result = await Requests.Education.GetTuitions(PreferencesManager.CurrentUser.PersonID, fromDate, toDate, termId == Guid.Empty.ToString() ? "" : termId);
            if (result.GetIsSuccess)
            {
                var tuitionDetails = await result.Get<TuitionDetailsModelContainer>();
                // A null or empty list shows a toast and the no-data label, and the adapter is
                // left as it was.
                if (tuitionDetails.TuitionDetails != null && tuitionDetails.TuitionDetails.Count > 0)
                {
                    items = tuitionDetails.TuitionDetails;
                    priceUnit = tuitionDetails.PriceUnit;
                    InitViews();
                }
                else
                {
                    ErrorManager.FailWithToast(this, Resource.String.Error_NoTuitionPaymentFound);
                    progressBar.Visibility = ViewStates.Gone;
                    noDataForm.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                ErrorManager.FailWithToast(this, Resource.String.Error_NoTuitionPaymentFound);
                progressBar.Visibility = ViewStates.Gone;
                noDataForm.Visibility = ViewStates.Visible;
            }
        }


        private void InitWidget()
        {
            noDataForm = FindViewById<WelnenexTextView>(Resource.Id.noDataForm);
            progressBar = FindViewById<ProgressBar>(Resource.Id.progress);

            rv = FindViewById<RecyclerView>(Resource.Id.Rv_main);
            rv.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rv.HasFixedSize = true;
            var animation = AnimationUtils.LoadAnimation(this, Resource.Animation.slide_up_out);
            rv.LayoutAnimation = new LayoutAnimationController(animation);

            btnArrow = FindViewById<ImageView>(Resource.Id.btnArrow);

            btnSelectTerm = FindViewById<CardView>(Resource.Id.btnSelectTerm);
            // The tag starts at Guid.Empty so InitRequestsAsync can read a term id before any term
            // has been picked.
            btnSelectTerm.Tag = Guid.Empty.ToString();
            btnSelectTerm.Click += BtnSelectTerm_Click;

            ivClearFilterTerm = btnSelectTerm.FindViewById<ImageView>(Resource.Id.ivClearFilterTerm);
            tvSelectTerm = btnSelectTerm.FindViewById<TextView>(Resource.Id.tvSelectTerm);
            ivClearFilterTerm.Click += IvClearFilterTerm_Click;

            btnToDate = FindViewById<ImageView>(Resource.Id.btnToDate);
            btnToDate.Click += BtnToDate_Click;

            btnFromDate = FindViewById<ImageView>(Resource.Id.btnFromDate);
            btnFromDate.Click += BtnFromDate_Click;

            tvFilterTitle = FindViewById<TextView>(Resource.Id.tvFilterTitle);
            tvFromDate = FindViewById<TextView>(Resource.Id.tvFromDate);
            tvToDate = FindViewById<TextView>(Resource.Id.tvToDate);

            llFilter = FindViewById<LinearLayout>(Resource.Id.llFilter);
            // The posted action runs after layout, so MeasuredHeight is known. That height is
            // stored in the panel's Tag and the panel is collapsed to 0, and LlFilterTitle_Click
            // later animates between 0 and the stored height.
            llFilter.Post(() =>
            {
                llFilter.Tag = llFilter.MeasuredHeight;
                var layoutParams = llFilter.LayoutParameters;
                layoutParams.Height = 0;
                llFilter.LayoutParameters = layoutParams;
            });

            llFilterTitle = FindViewById<LinearLayout>(Resource.Id.llFilterTitle);
            llFilterTitle.Click += LlFilterTitle_Click;

            btnCurrentMonth = FindViewById<CardView>(Resource.Id.btnCurrentMonth);
            btnCurrentMonth.Click += BtnCurrentMonth_Click;

            btnPreMonth = FindViewById<CardView>(Resource.Id.btnPreMonth);
            btnPreMonth.Click += BtnPreMonth_Click;

            btnCurrentYear = FindViewById<CardView>(Resource.Id.btnCurrentYear);
            btnCurrentYear.Click += BtnCurrentYear_Click;

            // Current month is the default range and is in place before OnCreate starts the first
            // request.
            SetDate(SetDateTypes.CurrentMonth);
        }

        private async void BtnCurrentYear_Click(object sender, EventArgs e)
        {
            SetDate(SetDateTypes.CurrentYear);
            await ReloadAsync();
        }

        private async void BtnCurrentMonth_Click(object sender, EventArgs e)
        {
            SetDate(SetDateTypes.CurrentMonth);
            await ReloadAsync();
        }

        private async void BtnPreMonth_Click(object sender, EventArgs e)
        {
            SetDate(SetDateTypes.PreMonth);
            await ReloadAsync();
        }

        private void InitViews()
        {
            var adapter = new TuitionDetailsNewAdapter(this, items, priceUnit);
            adapter.OnClicked += Adapter_OnClicked;

            rv.SetAdapter(adapter);
            // The same helper is called with false in ReloadAsync before a request and with true
            // here once the data is bound.
            Utils.ShowHideViewWithAnimation(rv, progressBar, true, false);
        }

        private void Adapter_OnClicked(TuitionDetailsNewModel obj)
        {
            var TAG = "TuitionDetail";
            var ft = SupportFragmentManager.BeginTransaction();
            // Any dialog still tagged "TuitionDetail" is removed in the same transaction, so only
            // one detail dialog is shown.
            var prev = SupportFragmentManager.FindFragmentByTag(TAG);
            if (prev != null)
            {
                ft.Remove(prev);
            }
            var frag = DialogFragTuitionDetail.Instance(obj, priceUnit);
            frag.Show(ft, TAG);
        }


        public override void GotToOffLineMode()
        {
            // Pending requests are cancelled and the list state is restored, as after a completed
            // load.
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(rv, progressBar, true, false);
        }


        public override async void TestIsOnline()
        {
            // Coming back online repeats the request with the current filters.
            await ReloadAsync();
        }

        private void LlFilterTitle_Click(object sender, EventArgs e)
        {
            // A null tag means the panel is collapsed. Opening animates the height from 0 to the
            // stored height over 315 ms and turns the arrow to 180 at the end, and closing runs
            // the reverse and turns it back to 0. Each frame writes the height into
            // LayoutParameters.
            if (llFilterTitle.Tag == null)
            {
                llFilterTitle.Tag = 1;

                var valueAnimator = ValueAnimator.OfInt(0, llFilter.Tag.ToInt(-1));
                valueAnimator.Update += delegate (object s, ValueAnimator.AnimatorUpdateEventArgs ee)
                {
                    var value = (int)ee.Animation.AnimatedValue;
                    var layoutParams = llFilter.LayoutParameters;
                    layoutParams.Height = value;
                    llFilter.LayoutParameters = layoutParams;
                };
                valueAnimator.AnimationEnd += delegate
                {
                    btnArrow.Rotation = 180;
                };
                valueAnimator.SetDuration(315);
                valueAnimator.Start();
            }
            else
            {
                llFilterTitle.Tag = null;

                var valueAnimator = ValueAnimator.OfInt(llFilter.Tag.ToInt(-1), 0);
                valueAnimator.Update += delegate (object s, ValueAnimator.AnimatorUpdateEventArgs ee)
                {
                    var value = (int)ee.Animation.AnimatedValue;
                    var layoutParams = llFilter.LayoutParameters;
                    layoutParams.Height = value;
                    llFilter.LayoutParameters = layoutParams;
                };
                valueAnimator.AnimationEnd += delegate
                {
                    btnArrow.Rotation = 0;
                };
                valueAnimator.SetDuration(315);
                valueAnimator.Start();
            }
        }

        /// <summary>
        /// Custom is used after a picker sets a date itself; it leaves fromDate and toDate
        /// unchanged and only rewrites the title.
        /// </summary>
        enum SetDateTypes
        {
            Custom = 0,
            CurrentYear = 1,
            CurrentMonth = 2,
            PreMonth = 3
        }

        private void SetDate(SetDateTypes setDateType)
        {
            // All three quick-filter cards are reset to white first, so only the selected one ends
            // up highlighted, and Custom leaves none highlighted.
            btnCurrentMonth.SetCardBackgroundColor((int)Color.White);
            btnPreMonth.SetCardBackgroundColor((int)Color.White);
            btnCurrentYear.SetCardBackgroundColor((int)Color.White);

            switch (setDateType)
            {
                case SetDateTypes.CurrentYear:
                    // For example, a current date of 1402/05/17 gives the range 1402/01/01 to
                    // 1402/05/17.
                    fromDate = $"{currentDate.Substring(0, 4)}/01/01";
                    toDate = currentDate;
                    btnCurrentYear.SetCardBackgroundColor((int)Color.ParseColor("#D8F5FF"));
                    tvFilterTitle.Text = GetString(Resource.String.AllTuitions);
                    break;
                case SetDateTypes.CurrentMonth:
                    // The first eight characters keep year and month, so 1402/05/17 gives
                    // 1402/05/01 to 1402/05/17.
                    fromDate = $"{currentDate.Substring(0, 8)}01";
                    toDate = currentDate;
                    btnCurrentMonth.SetCardBackgroundColor((int)Color.ParseColor("#D8F5FF"));
                    tvFilterTitle.Text = GetString(Resource.String.TuitionsIncantMonth);
                    break;
                case SetDateTypes.PreMonth:
                    // The month is stepped back with PersianCalendar on the Gregorian equivalent
                    // and converted back, and the day is replaced by 01, so 1402/05/17 gives
                    // 1402/04/01. toDate adds one Gregorian month to that first day and converts
                    // it back to the Persian calendar.
                    fromDate = $"{new System.Globalization.PersianCalendar().AddMonths(currentDate.ToMiladi(), -1).ToShamsi().Substring(0, 8)}01";
                    toDate = $"{fromDate.ToMiladi().AddMonths(1).ToShamsi()}";
                    btnPreMonth.SetCardBackgroundColor((int)Color.ParseColor("#D8F5FF"));
                    tvFilterTitle.Text = GetString(Resource.String.TuitionsPreMonth);
                    break;
                default:
                    // For custom ranges the title shows both ends, with digits converted by
                    // ToPersianNumberIfNeed.
                    tvFilterTitle.Text = $"{fromDate.ToPersianNumberIfNeed()}  {GetString(Resource.String.TuitionTo)}  {toDate.ToPersianNumberIfNeed()}";
                    break;
            }

            tvFromDate.Text = fromDate.ToPersianNumberIfNeed();
            tvToDate.Text = toDate.ToPersianNumberIfNeed();
        }

        private void BtnFromDate_Click(object sender, EventArgs e)
        {
            var persianDatePicker = new VallaDor.DatePicker.PersianDatePicker();
            persianDatePicker.Font = Helpers.FontSystem.Get_iran_sans(this);
            // The picker opens at the date shown. The text is converted back to English digits
            // because it may hold Persian ones.
            persianDatePicker.TodayPersianDate = tvFromDate.Text.ToEnglishNumber();

            // A new picker is created on each click, so this handler never stacks up on one
            // picker. The chosen date replaces fromDate and triggers a reload.
            persianDatePicker.OnDateSelected += async (string date) =>
            {
                fromDate = date;
                SetDate(SetDateTypes.Custom);
                await ReloadAsync();
            };

            persianDatePicker.ShowDialog(this);
        }

        private void BtnToDate_Click(object sender, EventArgs e)
        {
            var persianDatePicker = new VallaDor.DatePicker.PersianDatePicker();
            persianDatePicker.Font = Helpers.FontSystem.Get_iran_sans(this);
            persianDatePicker.TodayPersianDate = tvToDate.Text.ToEnglishNumber();

            persianDatePicker.OnDateSelected += async (string date) =>
            {
                toDate = date;
                SetDate(SetDateTypes.Custom);
                await ReloadAsync();
            };
            persianDatePicker.ShowDialog(this);
        }

        /// <summary>
        /// The term is cleared and the list reloaded even if no term had been chosen.
        /// </summary>
        private async void IvClearFilterTerm_Click(object sender, EventArgs e)
        {
            ClearFilterTerm();
            await ReloadAsync();
        }

        private void ClearFilterTerm()
        {
            tvSelectTerm.Background = GetDrawable(Resource.Drawable.bg_rounded_gray_white__ripple);
            tvSelectTerm.SetTextColor(new Color(ContextCompat.GetColor(this, Resource.Color.text_dark)));
            tvSelectTerm.Text = GetString(Resource.String.TuitionTerm);
            // Restoring Guid.Empty makes the next request send an empty term id.
            btnSelectTerm.Tag = Guid.Empty.ToString();
            ivClearFilterTerm.Visibility = ViewStates.Gone;
        }

        private void BtnSelectTerm_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(FilterActivity));
            // FilterActivity receives a fixed filter-type string and, on success, returns its
            // selection as JSON under "SelectedId".
            intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.ActivityFilter.FILTER_TYPE", "849A4532-3883-441C-B8AB-4F4EECF3B028");
            intent.PutExtra(ACTIVITY_TITLE, GetString(Resource.String.TuitionTerm));
            this.StartActivityForResult(intent, SelectTermRequestCode);
        }

        protected async override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // A cancelled or other non-OK result leaves the current filter untouched.
            if (resultCode != Android.App.Result.Ok)
                return;
            var reload = false;
            if (requestCode == SelectTermRequestCode)
            {
                tvSelectTerm.Background = GetDrawable(Resource.Drawable.rect_colore);
                tvSelectTerm.SetTextColor(Color.White);
                ivClearFilterTerm.Visibility = ViewStates.Visible;
                // The selection is deserialized to a FilterModel. A reload happens only when its
                // IdNotCode differs from the stored term id, while the selected styling is applied
                // either way.
                var temp = data.GetStringExtra("SelectedId");
                var model = JsonConvert.DeserializeObject<FilterModel>(temp);
                if (!btnSelectTerm.Tag.ToString().Equals(model.IdNotCode.ToString()))
                {
                    reload = true;
                }
                btnSelectTerm.Tag = model.IdNotCode.ToString();
                tvSelectTerm.Text = model.Title;
            }
            if (reload)
            {
                await ReloadAsync();
            }
        }

        private async Task ReloadAsync()
        {
            // The steps run in order: hide the no-data label, show progress, drop the old items,
            // then request again with the current dates and term.
            noDataForm.Visibility = ViewStates.Gone;
            Utils.ShowHideViewWithAnimation(rv, progressBar, false, false);
            items = new List<TuitionDetailsNewModel>();
            await InitRequestsAsync();
        }
    }
}
