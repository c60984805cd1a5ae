/*
 * Looks up the student's school branches from the typed code, or from the special build's coded
 * academy. It checks connectivity and the code, posts a form body to one of two endpoints, and
 * handles a non-empty branch list in one of two ways. Either it shows the form (the special
 * build's load-time lookup when a branch wants the barcode screen), or it replaces every stored
 * Tbl_Academy row, sets the language and opens LoginActivity. The finally block hides the progress
 * unless LoginActivity was started.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The school lookup by the typed national (or identity) code, or for a special build by its
    /// coded academy: the branches found are stored and the login opens.
    /// </summary>
    public partial class FirstEnter
    {
        /// <summary>
        /// isFromLoad is the special build's lookup at start: when a branch asks for the barcode
        /// screen the form is shown instead and nothing is stored.
        /// </summary>
        private async void BtnEnter_ClickAsync(bool loginByBarcode = false, string barcode = null, bool isFromLoad = false)
        {
            // Set only once LoginActivity starts; finally reads it to keep the progress visible
            // during that transition.
            bool isStartingActivity = false;

            try
            {
                var natCode = txtNationalCode.Text;
                var isPassport = false;
                // The special build has no code-type buttons, so isPassport stays false there.
                if (!SpecialApp.IsSpecial)
                {
                    isPassport = rbtnNationalCode.Checked;
                }

                // True only when this is not a barcode login, not the test code, not the special
                // build, and the code passes IsNationalCodeValid.
                var isNormalUser = !loginByBarcode &&
                                    !natCode.Equals(AppConstant.TestNationalCode)
                                    && !SpecialApp.IsSpecial
                                    && natCode.IsNationalCodeValid();

                // This return, like the others, still passes through finally, which calls
                // ShowProgress(false).
                if (!Utils.IsOnline(this))
                {
                    Utils.ShowAlert(this, GetString(Resource.String.no_internet_connection), InteractiveAlertStyle.Error, null);
                    return;
                }

                // With the national-code option selected, a code that fails validation is marked
                // on the field and nothing is sent.
                if (isPassport && !isNormalUser)
                {
                    txtNationalCode.Error = GetString(Resource.String.error_invalid_national_code);
                    return;
                }

                ShowProgress(true);
                CloseKeyboard();

                // The device's Android ID is sent with the lookup.
                var androidId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                // isPassport true (the national-code button checked) is sent as "0", and false as
                // "1". Barcode may be null when this is not a barcode login.
                Dictionary<string, string> body = new Dictionary<string, string>()
                {
                    { "CodeMelli", natCode },
                    { "IsPassport", isPassport ? "0" : "1" },
                    { "AndroidId", androidId },
                    { "AppType", AppConstant.AppUserType },
                    { "PlatformType",AppConstant.PlatformType},
                    { "CodedAcademy", SpecialApp.NumericCodedAcademyId},
                    { "LoginByBarcode", loginByBarcode ? "1" : "0"},
                    { "Barcode", barcode},
                    { "IsFromLoad", isFromLoad ? "1" : "0" },
                };

                // The special build queries the private-academy endpoint with its coded academy
                // id; all other builds use the general endpoint.
                var url = SpecialApp.IsSpecial ? AppConstant.PrivateAcademyBranchesInfo
                                               : AppConstant.AcademyBranchesInfo;

                var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.PostDataByDictionary, null, body);

                if (result.Success)
                {
                    var academies = JsonConvert.DeserializeObject<List<AcademyModel>>(result.Content);
                    // A null or empty list falls through to the special-build alert or to the
                    // field error.
                    if (academies != null && academies.Count > 0)
                    {
                        // The form is revealed here; finally then calls ShowProgress(false)
                        // because isStartingActivity is still false.
                        if (isFromLoad && academies.Any(x => x.ShowBarcodeScreen))
                        {
                            var progress = FindViewById<ProgressBar>(Resource.Id.progress_bar);
                            Utils.ShowHideViewWithAnimation(viewMain, progress, true);
                            return;
                        }

                        // Every old branch row is deleted before the new rows are inserted, each
                        // logged out and with an empty password, so previous logins are cleared.
                        using (var database = new DB())
                        {
                            database.CreateTable<Tbl_Academy>();
                            database.DeleteAll(database.Table<Tbl_Academy>().Table);
                            database.InsertAll(academies.Select(x => new Tbl_Academy(x) { IsLogin = false, Password = "" }).ToList(), true);
                        }

                        // The app language is taken from the first branch.
                        PreferencesManager.Language = academies[0].DefaultLanguage;

                        Intent intent = new Intent(this, typeof(LoginActivity));
                        // NoHistory keeps LoginActivity out of the back stack once the user leaves
                        // it.
                        intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.ClearTop);
                        StartActivity(intent);
                        Finish();
                        isStartingActivity = true;
                    }
                    else if (SpecialApp.IsSpecial)
                    {
                        // The special build's form may not have been shown yet, so a failed lookup
                        // closes the screen.
                        Utils.ShowAlert(this, GetString(Resource.String.barcode_not_found), InteractiveAlertStyle.Error, null);
                        Finish();
                    }
                    else
                    {
                        // A lookup that found no branches is shown as an error on the code field.
                        txtNationalCode.Error = GetString(Resource.String.student_info_error);
                    }
                }
                else
                {
                    Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error, null);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception, including from parsing or the database, shows a generic error and
                // is logged.
                Utils.ShowAlert(this, GetString(Resource.String.internal__error), InteractiveAlertStyle.Error, null);
                ErrorManager.AddLog(ex);
            }
            finally
            {
                if (!isStartingActivity)
                {
                    ShowProgress(false);
                }
            }
        }
    }
}
