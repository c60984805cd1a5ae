/*
 * Drives the rule-acceptance step of online registration. It downloads the academy branches,
 * caches them in the local Tbl_Academy table, fills a spinner with their names and loads the rules
 * for whichever branch is picked. The continue button is enabled only while the agreement checkbox
 * is ticked and a spinner position is selected. Pressing it reports acceptance of the loaded term
 * to the server and raises OnOkClick on success. InitWidget must run before GetDataAsync, because
 * GetDataAsync binds its adapter to the spinner field that InitWidget assigns. Spinner entries,
 * the academies list and Branchs are all filled in the same order, so one index selects matching
 * entries in each.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Fragments.HomePageFragments;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Brimevel.Model.Android.Student.OnlineRegister;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using View = Android.Views.View;

namespace BRIMEVEL.AndroidApp.Student.Fragments.RegisterOnline
{
    class Frag_Protocols : BRIMEVELFragment
    {
        public delegate void OnCheckChangeEvent(bool isChecked);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.Frag_rules, container, false);
        }
        /// <summary>
        /// Widgets are looked up here through the fragment's View property, which is set only after
        /// OnCreateView has returned.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitWidget();
            GetDataAsync();
        }

        private RelativeLayout rl_main;
        private RelativeLayout rl_protcol;

        private TextView txt_title;
        private TextView txt_protocol;
        private Spinner spin;

        private List<string> Branches = new List<string>();
        private List<OnlineRegister_Branch_Model> Branchs = new List<OnlineRegister_Branch_Model>();

        private OnlineRegister_Branch_Model SelectedBranch = new OnlineRegister_Branch_Model();
        private List<AcademyModel> Academies = new List<AcademyModel>();
        private Tbl_Academy SelectedAcademy;
        private List<Tbl_Academy> academies = new List<Tbl_Academy>();
        public delegate void OnOkClickEvent();
        public event OnOkClickEvent OnOkClick;
        /// <summary>
        /// Holds the term id from the last rule that loaded successfully; the continue button sends
        /// it back to accept that rule.
        /// </summary>
        private string CodedTermId;
        private async void GetDataAsync()
        {
            var pData = new Dictionary<string, string>()
            {
                { "PlatformType","4"},
                 { "AppType",AppConstant.AppUserType},
                 { "CodedAcademy",SpecialApp.NumericCodedAcademyId},
                 { "CancelLog","1"},
            };
            var url = AppConstant.PrivateAcademyBranchesInfo;

            var result = await HttpClientHelper.RequestWebApiAsync(Activity, url, RequestTypes.PostDataByDictionary, null, pData, false, false, true);
            // On failure nothing is shown and the spinner gets no adapter, so no position is ever
            // selected and the continue button stays disabled.
            if (result.Success)
            {
                Academies = JsonConvert.DeserializeObject<List<AcademyModel>>(result.Content);
                if (Academies != null && Academies.Count > 0)
                {
                    // Creates the cache table if it is missing and empties it before inserting, so
                    // it mirrors only the latest server list. Every cached row gets a blank
                    // password and IsLogin false.
                    using var db = new DB(); db.CreateTable<Tbl_Academy>();
                    db.DeleteAll(db.Table<Tbl_Academy>().Table);
                    foreach (var item in Academies)
                    {
                        academies.Add(new Tbl_Academy()
                        {
                            AcademyId = item.AcademyId,
                            AcademyName = item.AcademyName,
                            AcademyLogo = item.AcademyLogo,
                            BranchId = item.BranchId,
                            IsLogin = false,
                            Password = "",
                            UserName = item.UserName,
                            PortalUrl = item.PortalUrl,
                        });
                    }
                    db.InsertAll(academies, true);

                    foreach (var item in Academies)
                    {
                        Branches.Add(item.AcademyName);
                        Branchs.Add(new OnlineRegister_Branch_Model()
                        {
                            Branche_Id = item.BranchId.ToInt(),
                            Branch_Name = item.AcademyName,
                        });
                    }

                    // The cache write has already happened at this point. The adapter is bound
                    // only if the fragment still has a view and an activity after the await, since
                    // the user may have left the screen meanwhile.
                    if (View == null || Activity == null)
                        return;
                    ArrayAdapter<string> adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, Branches);
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    spin.Adapter = adapter;
                    Utils.ShowHideViewWithAnimation(View.FindViewById(Resource.Id.rl_txtprotocol),
                    View.FindViewById(Resource.Id.rl_advertice), true);

                }
            }
        }

        private void InitWidget()
        {
            ImageView imgsetting = View.FindViewById<ImageView>(Resource.Id.txt_setting);
            TextView txt_zoomadvertice = View.FindViewById<TextView>(Resource.Id.txt_zoompayment);
            var txt_descriptipn = View.FindViewById<TextView>(Resource.Id.txt_descriptionregister);
            txt_descriptipn.Text = GetString(Resource.String.answer_protocol);
            txt_zoomadvertice.Text = "گام اول : مطالعه قوانین";

            CheckBox check = View.FindViewById<CheckBox>(Resource.Id.check);
            var btnWrite = View.FindViewById<Button>(Resource.Id.btn_continue);

            txt_title = View.FindViewById<TextView>(Resource.Id.title_txt);
            txt_protocol = View.FindViewById<TextView>(Resource.Id.protocol_txt);
            spin = View.FindViewById<Spinner>(Resource.Id.select_branch);
            // Runs on every branch selection. It first refreshes the continue button with the same
            // rule as the checkbox handler, then stores the chosen academy and its branch in
            // preferences and fetches that branch's rules.
            spin.ItemSelected += async (s, e) =>
            {
                if (check.Checked && spin.SelectedItemPosition >= 0)
                {
                    btnWrite.Enabled = true;
                    btnWrite.SetBackgroundResource(Resource.Drawable.draw_button_amount);
                }
                else
                {
                    btnWrite.Enabled = false;
                    btnWrite.SetBackgroundResource(Resource.Drawable.draw_button_disable);
                }

                if (spin.SelectedItemPosition >= 0)
                {
                    SelectedAcademy = academies.ElementAt(spin.SelectedItemPosition);
                    PreferencesManager.PortalPath = "https://portal.example/";
                    PreferencesManager.CurrentBranch = SelectedAcademy.BranchId;

                    var url = AppConstant.GetRules_register;

                    // Hides the rules panel (false) while loading and shows it again (true) only
                    // after a successful response. On failure the panel stays hidden and a toast
                    // shows the server message.
                    Utils.ShowHideViewWithAnimation(View.FindViewById(Resource.Id.rl_protocols),
                    View.FindViewById(Resource.Id.rl_advertice), false);

                    var result = await HttpClientHelper.RequestWebApiAsync(Activity, url, RequestTypes.GetData, null);
                    // Rechecked after the await because the fragment may have lost its view or
                    // activity while the request ran.
                    if (View == null || Activity == null)
                        return;
                    if (result.Success)
                    {
                        var data = result.Content;
                        var rule = JsonConvert.DeserializeObject<RuleModel>(data);

                        txt_title.Text = rule.Title;
                        SetHtml(txt_protocol, rule.Desc);
                        // Saved for the continue button, which formats it into the accept-rules
                        // URL.
                        CodedTermId = rule.TermId;

                        Utils.ShowHideViewWithAnimation(View.FindViewById(Resource.Id.rl_protocols),
                        View.FindViewById(Resource.Id.rl_advertice), true);
                    }
                    else
                        Utils.ToastShow(Activity, result.Message, true);
                }
                else SelectedAcademy = null;
            };

            rl_main = View.FindViewById<RelativeLayout>(Resource.Id.rl_txtprotocol);
            rl_protcol = View.FindViewById<RelativeLayout>(Resource.Id.rl_protocols);

            // The button starts disabled; only the spinner and checkbox handlers can enable it.
            btnWrite.Enabled = false;
            btnWrite.SetBackgroundResource(Resource.Drawable.draw_button_disable);

            var tf = FontSystem.Get_iran_sans(Activity);
            btnWrite.Typeface = tf;

            // Records the branch at the spinner position, or null when there is none, then calls
            // the accept-rules endpoint with a waiting indicator and no cache. Success raises
            // OnOkClick so the host can move on, and a failure reply shows an alert. Exceptions
            // are logged and reported with a generic error toast.
            btnWrite.Click += async (s, e) =>
            {
                if (Branchs.Count > 0 && spin.SelectedItemPosition >= 0)
                {
                    SelectedBranch = Branchs[spin.SelectedItemPosition];
                }
                else
                {
                    SelectedBranch = null;
                }

                try
                {
                    // If no rule has loaded yet, CodedTermId is null and string.Format inserts an
                    // empty string in its place.
                    var url = string.Format(AppConstant.AcceptRules_register, CodedTermId);

                    var result = await HttpClientHelper.RequestWebApiAsync(Activity, url, RequestTypes.GetData, null, null, showWaiting: true, useCache: false);
                    if (result.Success)
                    {
                        var rule = JsonConvert.DeserializeObject<RuleModel>(result.Content);
                        OnOkClick?.Invoke();
                    }
                    else Utils.ShowAlert(Activity, result.Message);
                }
                catch (Exception ex)
                {
                    Utils.ToastShow(Activity, GetString(Resource.String.error), false, false);
                    ErrorManager.AddLog(ex);
                }
            };

            // Uses the same rule as the spinner handler, so ticking or unticking the box alone
            // updates the button. For example, ticked with position 0 enables it, and unticked
            // with any position disables it.
            check.CheckedChange += (s, e) =>
            {
                if (check.Checked && spin.SelectedItemPosition >= 0)
                {
                    btnWrite.Enabled = true;
                    btnWrite.SetBackgroundResource(Resource.Drawable.draw_button_amount);
                }
                else
                {
                    btnWrite.Enabled = false;
                    btnWrite.SetBackgroundResource(Resource.Drawable.draw_button_disable);
                }
            };
        }
        /// <summary>
        /// On API level 24 and above the compact-mode overload is used, because the single-argument
        /// FromHtml is deprecated there. In both branches ToString keeps only the plain text and
        /// drops the styling spans that the HTML produced.
        /// </summary>
        public static void SetHtml(TextView textView, string html)
        {
            textView.TextAlignment = TextAlignment.TextStart;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
                textView.Text = Html.FromHtml(html, FromHtmlOptions.ModeCompact).ToString();
            else textView.Text = Html.FromHtml(html).ToString();
        }
    }
}
