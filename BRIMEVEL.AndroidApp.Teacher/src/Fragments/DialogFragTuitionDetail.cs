/*
 * Shows a dialog for one tuition record in two stages: a summary bound at once from the model
 * passed in, then a list of sessions fetched from the web API. Instance stores the model as JSON
 * and the price unit in the fragment arguments, and OnCreate reads them back. OnCreateView finds
 * the widgets, binds the summary and starts the request without awaiting it, so the view is
 * returned while the request runs. When the request finishes, InitRequestsAsync hides the progress
 * bar and shows either the session rows built by InitViews, the main form when offline, or the
 * no-data view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Teacher.Binders;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Exception = System.Exception;


namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    /// <summary>
    /// Dialog for a tuition record: the summary is bound at once from the passed model, then the
    /// per-session dates, times and prices are fetched by the model's session ids.
    /// </summary>
    class DialogFragTuitionDetail : DialogFragment
    {
        /// <summary>
        /// Argument key for the tuition model, which is stored as JSON.
        /// </summary>
        const string TAG_TuitionDetailsNewModel = "TAG_TuitionDetailsNewModel";
        /// <summary>
        /// Argument key for the currency text shown after each session price.
        /// </summary>
        const string TAG_PriceUnit = "TAG_PriceUnit";

        LinearLayout llWeekly;
        ProgressBar mainProgressBar;
        /// <summary>
        /// Filled from the API response in InitRequestsAsync and read by InitViews, one row per
        /// entry.
        /// </summary>
        List<TuitionDetailsSessionsModel> items;
        View mainForm;
        WelnenexTextView noDataForm;
        string priceUnit;
        /// <summary>
        /// Read back from the arguments in OnCreate. It supplies the summary fields, the SessionIds
        /// for the request and each session's price.
        /// </summary>
        TuitionDetailsNewModel tuitionModel;
        /// <summary>
        /// The model is passed as a JSON string so that it stays in the arguments, which Android
        /// keeps when it recreates the fragment.
        /// </summary>
        public static DialogFragTuitionDetail Instance(TuitionDetailsNewModel model,string priceUnit)
        {
            Bundle bundle = new Bundle();
            bundle.PutString(TAG_TuitionDetailsNewModel, Newtonsoft.Json.JsonConvert.SerializeObject(model));
            bundle.PutString(TAG_PriceUnit, priceUnit);
            DialogFragTuitionDetail frag = new DialogFragTuitionDetail();
            frag.Arguments = bundle;
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                Bundle bundle = this.Arguments;
                string json = bundle.GetString(TAG_TuitionDetailsNewModel);
                // If reading the arguments throws, the error is logged and tuitionModel and
                // priceUnit keep their default values.
                tuitionModel = Newtonsoft.Json.JsonConvert.DeserializeObject<TuitionDetailsNewModel>(json);
                priceUnit = bundle.GetString(TAG_PriceUnit);

            }catch(Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

        }

        #region اندازه دادن به دیالوگ به نسبت صفحه گوشی همچنین یک آنیمیشن برای دیالوگ قرار می دهیم

        public override void OnResume()
        {
            base.OnResume();
            // By OnResume the dialog's window exists. It gets the pop-up animation style, a width
            // of the screen width minus 59, and a height that wraps its content.
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.pop_up_animation;
            Dialog.Window.SetLayout(Helpers.Utils.getScreenWidth(Activity)-59, WindowManagerLayoutParams.WrapContent);
        }
        #endregion
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_tuition_detail, container, false);
            InitWidget(view);
            // The summary is bound before the request starts, so it is shown even when the session
            // list fails or the device is offline.
            InitOfflineViews(view);
            // The returned task is not awaited. The method catches its own exceptions and updates
            // the views when the response arrives.
            InitRequestsAsync().GetAwaiter();
            return view;
        }

        void InitOfflineViews(View view)
        {
            TuitionDetailsNewBinder binder = new TuitionDetailsNewBinder(Context)
            {
                tvSessionCount = view.FindViewById<WelnenexTextView>(Resource.Id.tvSessionCount),
                tvClassTitle = view.FindViewById<WelnenexTextView>(Resource.Id.tvClassTitle),
                tvPrice = view.FindViewById<WelnenexTextView>(Resource.Id.tvPrice),
                tvStatus = view.FindViewById<WelnenexTextView>(Resource.Id.tvStatus),
                ivStatus= view.FindViewById<ImageView>(Resource.Id.ivStatus),
                tvClassCode = view.FindViewById<TextView>(Resource.Id.tvClassCode),

            };
            // Fills the summary widgets from the tuition model, using the price unit for the price
            // text.
            binder.Bind(tuitionModel, priceUnit);
        }
        public async Task InitRequestsAsync()
        {
            try
            {
                // SessionIds is inserted into the query string as it stands.
                var url = string.Format("Api/Teacher/GetTuitionDetailsSessions?sessionIds={0}", tuitionModel.SessionIds);
                // The result reports Success, Online, Message and Content, and these choose which
                // of the outcomes below is shown.
                var result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.GetData);
                if (result.Success)
                {
                    var prsResult = Newtonsoft.Json.JsonConvert.DeserializeObject<OperationResult<List<TuitionDetailsSessionsModel>>>(result.Content);
                    // A response that arrived but reports failure shows the server message in the
                    // no-data view, when there is one, instead of the default text.
                    if (!prsResult.Success)
                    {
                        if (!string.IsNullOrEmpty(prsResult.Message))
                            noDataForm.Text = prsResult.Message;

                        Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, hideProgress: true);
                        return;
                    }


                    items = prsResult.Data;
                    // Covers both null Data and an empty list, so either case leads to the no-data
                    // view.
                    if (items?.Any() == true)
                    {
                        InitViews();
                        Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, hideProgress: true);
                        // Returning here skips the final call below, which would otherwise replace
                        // the main form with the no-data view.
                        return;
                    }
                    else
                        Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, hideProgress: true);

                }
                else
                {
                    // When offline, the main form is shown with the offline flag and a toast is
                    // raised. Returning here keeps the final call from replacing that form.
                    if (!result.Online)
                    {
                        Utils.ShowHideViewWithAnimation(mainForm, mainProgressBar, true, gotOffline: true);
                        Utils.ToastShow(Context, Resource.String.NoInternet, true);
                        return;
                    }
                    else
                        Utils.ToastShow(Context, result.Message, true);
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
            // Reached when the request fails, the list is empty or an exception is thrown, so the
            // spinner is always replaced by the no-data view.
            Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, hideProgress: true);
        }

        void InitWidget(View view)
        {
            noDataForm = view.FindViewById<WelnenexTextView>(Resource.Id.noDataForm);
            mainForm = view.FindViewById<View>(Resource.Id.mainForm);
            llWeekly = view.FindViewById<LinearLayout>(Resource.Id.llWeekly);
            mainProgressBar = view.FindViewById<ProgressBar>(Resource.Id.mainProgressBar);
            WelnenexTextView btnClose = view.FindViewById<WelnenexTextView>(Resource.Id.btnClose);
            // The close button only dismisses the dialog.
            btnClose.Click += (s, e) => { Dismiss(); };
        }



        /// <summary>
        /// Builds a plain view in the tealish colour, sized by the layout parameters passed in, for
        /// use as a divider line.
        /// </summary>
        Android.Views.View GetLine(LinearLayout.LayoutParams lp)
        {
            var line = new Android.Views.View(Context);
            line.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, Resource.Color.tealish)));
            line.LayoutParameters = lp;
            return line;
        }

        void InitViews()
        {

            try
            {
                // Rows are cleared first so that a second call does not show every session twice.
                if (llWeekly != null && llWeekly.ChildCount != 0)
                    llWeekly.RemoveAllViews();

                // Each session gets its own row holding a single time block, added in the order
                // the server returned them.
                foreach (var item in items)
                {

                    var llWeeklyRow = (RelativeLayout)LayoutInflater.Inflate(Resource.Layout.ll_tuition_details_session, null);
                    var llSessionTime = llWeeklyRow.FindViewById<LinearLayout>(Resource.Id.llSessionTime);
                    var txtDayOfWeek = llWeeklyRow.FindViewById<WelnenexTextView>(Resource.Id.txtDayOfWeek);
                    txtDayOfWeek.Text = item.DayOfWeek;

                    var ly = (ViewGroup)LayoutInflater.Inflate(Resource.Layout.ll_tuition_detail_session_time, null);

                    var txtSessionNumber = ly.FindViewById<WelnenexTextView>(Resource.Id.txtSessionNumber);
                    var txtPersianDate = ly.FindViewById<WelnenexTextView>(Resource.Id.txtPersianDate);
                    var txtTime = ly.FindViewById<WelnenexTextView>(Resource.Id.txtTime);
                    var txtPrice = ly.FindViewById<WelnenexTextView>(Resource.Id.txtPrice);
                    // For example, a session with SessionNumber 3 shows the session symbol string,
                    // a space, then 3 passed through ToPersianNumber.
                    txtSessionNumber.Text = this.GetString(Resource.String.SessionSymbol) + " " + item.SessionNumber.ToString().ToPersianNumber();
                    txtPersianDate.Text = item.PersianDate.ToPersianNumber();
                    // The price comes from the model for each session, formatted with thousands
                    // separators and no decimals, then followed by the currency unit.
                    txtPrice.Text = tuitionModel.GetSessionPrice(item).ToString("N0").ToPersianNumber() +" "+this.priceUnit;
                    var sbTime = new StringBuilder();
                    sbTime.Append(GetString(Resource.String.From));
                    sbTime.Append(" ");
                    // The first five characters of the time string are kept, so "08:30:00" shows
                    // as "08:30"; the string must be at least five characters long.
                    sbTime.Append(item.StartTime.ToString().Substring(0, 5).ToPersianNumber());
                    sbTime.Append(" ");
                    sbTime.Append(GetString(Resource.String.until));
                    sbTime.Append(" ");
                    // The end time is shortened in the same way and has the same length
                    // requirement.
                    sbTime.Append(item.EndTime.ToString().Substring(0, 5).ToPersianNumber());
                    txtTime.Text = sbTime.ToString();


                    // The time block goes into the row's session-time container, and then the row
                    // is added to the weekly list.
                    llSessionTime.AddView(ly);
                    llWeekly.AddView(llWeeklyRow);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                // An exception in the middle of the loop is logged, and the rows added before it
                // stay on screen.
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }



        }
       
    }
    
}
