/*
 * Runs an online payment inside a WebView. StartPayment asks the web API for a payment page
 * address, loads it hidden, advances a horizontal bar on a background loop, then swaps the form
 * for the WebView. The page reports back through a JavaScript bridge and through redirects, and
 * both can end the flow by setting flags shared with the loop. The caller must assign the views,
 * Request and SuccessAction first, and may call FinishPayment to stop waiting. ShowProgress and
 * HideProgress disable and then restore the submit button, adapter and list around the request.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.MyJavaScripts;
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Helpers {
    public class PaymentHelper {
        /// <summary>
        /// Activity used for view lookups and strings, and for posting work to the UI thread.
        /// </summary>
        AppCompatActivity Context;
        public ProgressBar progressHorizontal;
        public Button btnSubmit;
        public RecyclerView rvMain;
        /// <summary>
        /// Detached while a request runs and re-attached by HideProgress.
        /// </summary>
        public EventHandler BtnSubmit_Click;
        public RequestModel Request { get; set; }

        /// <summary>
        /// Stays true from StartPayment until a result, a disallowed redirect, a failed request or
        /// FinishPayment clears it.
        /// </summary>
        public bool IsInPayment { get; private set; } = false;
        /// <summary>
        /// Describes the call that returns the payment page: its address, request type and the body
        /// passed as item.
        /// </summary>
        public class RequestModel {
            public string RequestUri { get; set; }
            public RequestTypes RequestType { get; set; }
            public dynamic Item { get; set; }
        }
        public WebView wvMain;
        public ProgressBar progressbar;
        /// <summary>
        /// Invoked on the UI thread with the page's result text on success, so it must be set
        /// before the page can report success.
        /// </summary>
        public Action<string> SuccessAction { get; set; }
        public ViewGroup mainForm;
        public ViewGroup ViewProgress;
        public ICanEnableAdapter adapter;

        public PaymentHelper(AppCompatActivity context) {
            Context = context;
            // Looked up once here. ShowProgress and HideProgress both tolerate it being null.
            ViewProgress = Context.FindViewById<ViewGroup>(Resource.Id.layoutConnectionToDegpay);
        }

        public void StartPayment() {
            IsInPayment = true;
            // Reset so a flag left by an earlier FinishPayment or failure does not stop this run's
            // progress loop at once.
            finishPayment = false;
            wvMain = Context.FindViewById<WebView>(Resource.Id.webviewDegpay);
            // Kept hidden until OpenWebViewForPayment reveals it, so the page loads out of sight.
            if (wvMain.Visibility == ViewStates.Visible) {
                wvMain.Visibility = ViewStates.Gone;
            }
            wvMain.Settings.JavaScriptEnabled = true;
            // These locals are captured by the redirect handler, the bridge handler and the
            // background task. This lets the callbacks stop the progress loop.
            bool taskInProgress = false;
            bool error = false;

            var myWebViewClient = new MyWebViewClient();
            myWebViewClient.OnPageRedirected += (url) => {
                if (string.IsNullOrEmpty(url))
                    return;
                // A page under /Student/ other than the four listed means the payment left its
                // flow. Other addresses are ignored.
                if (url.Contains("/Student/")
                   && !url.Contains("/Student/EntryToClasses.aspx") //for Online Class
                   && !url.Contains("/Student/Payment.aspx") //Basic Payment Page
                   && !url.Contains("/Student/PayParts.aspx") // for myWallet
                   && !url.Contains("/Student/OfflineLearnDetails.aspx") // for offline Class
                    ) {
                    IsInPayment = false;
                    // While the background task still runs, setting error makes its loop return
                    // false. The continuation then hides progress and shows FailedPay instead of
                    // this alert.
                    if (taskInProgress) {
                        error = true;
                        return;
                    }
                    HideProgress();
                    Context.RunOnUiThread(() => {
                        var title = Context.GetString(Resource.String.error_title);
                        Utils.Alert.ShowAlert(Context, title, Context.GetString(Resource.String.dgp_error_path), InteractiveAlertStyle.Error, new InteractiveActionButton() { Title = Context.GetString(Resource.String.ok) });

                    });
                }
            };
            myWebViewClient.OnErrorRecived += (req, err) => {

            };
            wvMain.SetWebViewClient(myWebViewClient);
            var jsClient = new JavaScriptInterfaceRegisterOnline(Context);
            jsClient.OnPaymentResultRecived += (result, resultText) => {
                if (string.IsNullOrEmpty(result)) {
                    return;
                }
                // Result strings come from the page through the BRIMEVEL_Android bridge. Anything
                // other than success or failed is treated as an error only while the task runs.
                if (result == "success") {
                    IsInPayment = false;
                    HideProgress();
                    
                    Context.RunOnUiThread(() => {
                        SuccessAction(resultText);
                    });
                    return;
                }
                if (result == "failed") {
                    IsInPayment = false;
                    error = true;
                    // Setting error makes the progress loop return false. Setting finishPayment
                    // keeps the continuation from adding FailedPay on top of this alert.
                    finishPayment = true;
                    HideProgress();
                    Context.RunOnUiThread(() => {
                        var title = Context.GetString(Resource.String.error_title);
                        var message = string.IsNullOrEmpty(resultText) ? Context.GetString(Resource.String.Dgp_transaction_failed) : resultText; ;
                        Utils.Alert.ShowAlert(Context, title, message, InteractiveAlertStyle.Error, new InteractiveActionButton() { Title = Context.GetString(Resource.String.ok) });
                        wvMain.Visibility = ViewStates.Gone;

                    });
                    return;
                }
                if (taskInProgress) {
                    error = true;
                }

            };
            wvMain.AddJavascriptInterface(jsClient, "BRIMEVEL_Android");
            // This runs on the calling thread and changes views directly, so StartPayment has to
            // be called on the UI thread.
            ShowProgress();
            Task.Run(async () => {
                bool success = false;
                try {
                    taskInProgress = true;
                    // Request must be set before StartPayment. An unsuccessful response goes to
                    // the outer else branch below.
                    Result response = await HttpClientHelper.RequestWebApiAsync(Context, Request.RequestUri, Request.RequestType, item: Request.Item);
                    if (response.Success) {
                        var res = JsonConvert.DeserializeObject<DataBaseResult>(response.Content);
                        // A true Result means Message holds the payment page address to load.
                        if (res.Result) {
                            success = true;
                            Context.RunOnUiThread(() => {
                                try {
                                    wvMain.LoadUrl(res.Message);
                                } catch (Java.Lang.Exception ex) {

                                    ErrorManager.AddLog(ex);
                                } catch (Exception ex) {
                                    ErrorManager.AddLog(ex);
                                }
                            });
                            // Runs up to 100 steps of 59 ms, about 5.9 s, moving the bar 1% per
                            // step. An error ends the loop with false, while finishPayment ends it
                            // with true. For example, FinishPayment at step 30 still opens the
                            // WebView.
                            for (int i = 1; i <= 100; i++) {
                                if (error) {
                                    success = false;
                                    break;
                                }
                                if (finishPayment)
                                    break;
                                Thread.Sleep(59);
                                SetHorizontalProgress(i);
                            }
                        } else {
                            // The API refused the request, so its message is shown. Because
                            // success stays false, the continuation also shows FailedPay unless
                            // finishPayment was set.
                            Context.RunOnUiThread(() => {
                                try {
                                    Utils.ShowAlert(Context, res.Message, InteractiveAlertStyle.Error);
                                } catch (Java.Lang.Exception ex) {

                                    ErrorManager.AddLog(ex);
                                } catch (Exception ex) {
                                    ErrorManager.AddLog(ex);
                                }
                            });
                        }
                    } else {
                        Context.RunOnUiThread(() => {
                            try {
                                Utils.ShowAlert(Context, response.Message, InteractiveAlertStyle.Error);
                            } catch (Java.Lang.Exception ex) {

                                ErrorManager.AddLog(ex);
                            } catch (Exception ex) {
                                ErrorManager.AddLog(ex);
                            }
                        });
                    }
                    // Any exception skips this return and reaches return false, which the
                    // continuation handles like a failed request.
                    return success;
                } catch (Java.Lang.Exception ex) {

                    ErrorManager.AddLog(ex);
                } catch (Exception ex) {
                    ErrorManager.AddLog(ex);
                }
                return false;
            }).ContinueWith(async res => {
                try {
                    if (await res) {
                        OpenWebViewForPayment();
                    } else {
                        IsInPayment = false;
                        HideProgress();
                        if (!finishPayment) {
                            FailedPay();
                        }
                    }
                } catch (Java.Lang.Exception ex) {

                    ErrorManager.AddLog(ex);
                } catch (Exception ex) {
                    ErrorManager.AddLog(ex);
                }
                // Cleared last. After this, a disallowed redirect shows its own alert directly,
                // and unknown bridge results have no effect.
                taskInProgress = false;

            });

        }
        /// <summary>
        /// Set by FinishPayment or by a failed result. The progress loop and the continuation read
        /// it to stop early and to skip FailedPay.
        /// </summary>
        bool finishPayment;
        internal void FinishPayment() {
            finishPayment = true;
            var ticks = 0;
            // Blocks the caller for at most three 110 ms sleeps, about 330 ms, while IsInPayment
            // stays true. It returns at once if IsInPayment is already false.
            while (IsInPayment) {
                ticks++;
                Thread.Sleep(110);
                if (ticks >= 3) {
                    break;
                }
            }
            HideProgress();
            IsInPayment = false;
        }
        void HideProgress() {
            Context.RunOnUiThread(() => {
                if (btnSubmit != null) {
                    btnSubmit.Background = ContextCompat.GetDrawable(Context, Resource.Drawable.ripple_darkg_rounded);
                    btnSubmit.SetTextColor(Color.White);
                    btnSubmit.Text = Context.GetString(Resource.String.submit_changes);
                    if (adapter != null)
                        adapter.Enabled = true;
                    // Removing before adding keeps repeated calls from stacking the handler.
                    btnSubmit.Click -= BtnSubmit_Click;
                    btnSubmit.Click += BtnSubmit_Click;
                }
                if (ViewProgress != null) {
                    ViewProgress.Visibility = ViewStates.Gone;
                }
                if (rvMain != null) {
                    rvMain.Alpha = 1;
                }
                // progressHorizontal is used without a null check here and in ShowProgress, so it
                // must be assigned.
                progressHorizontal.Alpha = 0;
                progressHorizontal.Progress = 0;
                // The reverse of OpenWebViewForPayment: the WebView goes away and the form
                // returns.
                Utils.ShowHideViewWithAnimation(wvMain, progressbar, false);
                Utils.ShowHideViewWithAnimation(mainForm, progressbar);
            });
        }
        /// <summary>
        /// Unlike HideProgress, this changes views directly instead of posting them, so it relies
        /// on running on the UI thread.
        /// </summary>
        void ShowProgress() {
            if (btnSubmit != null) {
                btnSubmit.Background = null;
                btnSubmit.SetTextColor(Color.Black);
                btnSubmit.Text = Context.GetString(Resource.String.please_wait);
                btnSubmit.Alpha = 1;

                if (adapter != null)
                    adapter.Enabled = false;

                // With the handler removed, taps during the request do not reach BtnSubmit_Click.
                btnSubmit.Click -= BtnSubmit_Click;
            }
            if (ViewProgress != null) {
                ViewProgress.Visibility = ViewStates.Visible;
            }
            progressHorizontal.Alpha = 1;
            if (rvMain != null) {
                // Dims the list to half opacity while the adapter is disabled.
                rvMain.Alpha = 0.5f;
            }
        }
        /// <summary>
        /// Shows the generic failure alert. The continuation calls it when the task returned false
        /// and finishPayment is unset.
        /// </summary>
        void FailedPay() {
            Context.RunOnUiThread(() => {
                Utils.ShowAlert(Context, Context.GetString(Resource.String.transaction_failed_title), Context.GetString(Resource.String.Dgp_cannot_found_path_for_payment), InteractiveAlertStyle.Error);
            });
        }
        void OpenWebViewForPayment() {
            Context.RunOnUiThread(() => {
                try {
                    Utils.ShowHideViewWithAnimation(mainForm, progressbar, false);
                    Utils.ShowHideViewWithAnimation(wvMain, progressbar);
                    // Fills the bar, since the loop may have stopped early on finishPayment.
                    progressHorizontal.Progress = 100;
                } catch (Java.Lang.Exception ex) {
                    ErrorManager.AddLog(ex);
                } catch (Exception ex) {
                    ErrorManager.AddLog(ex);
                }

            });
            return;

        }

        /// <summary>
        /// Called from the background loop, so each update is posted to the UI thread.
        /// </summary>
        void SetHorizontalProgress(int progress) {
            Context.RunOnUiThread(() => {
                try {
                    progressHorizontal.Progress = progress;
                } catch (Java.Lang.Exception ex) {

                    ErrorManager.AddLog(ex);
                } catch (Exception ex) {
                    ErrorManager.AddLog(ex);
                }

            });
        }
    }
}
