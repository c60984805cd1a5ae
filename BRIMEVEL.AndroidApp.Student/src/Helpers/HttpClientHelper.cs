/*
 * Sends the app's HTTP requests and turns each reply into a Result. The public RequestWebApiAsync
 * checks the local cache and shows progress, then the private overload retries
 * SendRequestWebApiAsync up to three times. Each attempt builds the request with auth, branch and
 * body, and GetResultFromResponse reads the reply, running LoginAsync and repeating the request on
 * a first 401. The static reLogining flag is shared: LoginAsync raises it while signing in, and
 * every request attempt waits on it first. UploadAsync and LoginParentAsync send their own single
 * requests outside this chain.
 */
using Android.App;
using Android.Content;
using Android.SweetAlerts;
using Android.Util;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers.DB_Helper;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Result = BRIMEVEL.AndroidApp.Student.Models.Result;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class HttpClientHelper
    {

        /// <summary>
        /// Raised by LoginAsync for the length of a sign-in; WaitForReloginIfNeed holds new request
        /// attempts while it is set. It is cleared when the login ends, by a timer 2002 ms after
        /// the login starts, or by a waiting request after about two seconds.
        /// </summary>
        private static bool reLogining = false;

        /// <summary>
        /// The text a caller hands in for the directory service's reply when it cannot be reached.
        /// </summary>
        public static string offlineServiceUnavailableErrorMessage => Application.Context.GetString(Resource.String.msg_connection_failed);

        /// <summary>
        /// The text a caller hands in for a service's reply when it cannot be reached.
        /// </summary>
        public static string serviceUnavailableErrorMsg => Application.Context.GetString(Resource.String.server_not_found);

        /// <summary>
        /// An absolute url (http...) is used as it is; a route goes to the portal, or to the base
        /// server with useBaseServerUrl (useBaseAddress). The form fields come in parameters,
        /// dictionary or dictionaryParam; data is a JSON text for PostData; header adds request
        /// headers and addPublicKey the app's key. showLoading, showWaiting and showProgressBar show
        /// a progress dialog while the request runs; on failure flagShowMessage shows the message
        /// as a toast and showAlert as an alert, and showUnexpectedError an alert for an error the
        /// request did not expect. useCache answers from the local cache and keeps the answer
        /// there. getBody reads the body into Content, onlyHeaders puts the response headers there
        /// instead, and supportedToMessage (unless turned off) takes the message of a failed reply from
        /// its body, which is then not asked again.
        /// </summary>
        public async static Task<Result> RequestWebApiAsync(Context context, string url,
            RequestTypes requestType = RequestTypes.GetData, object item = null, Dictionary<string, string> parameters = null,
            bool useCookie = true, bool relogin = false, bool useBaseServerUrl = false,
            Dictionary<string, string> dictionary = null, Dictionary<string, string> dictionaryParam = null, string data = null,
            Dictionary<string, string> header = null, bool addPublicKey = false, bool? useBaseAddress = null,
            bool showLoading = false, bool showWaiting = false, bool showProgressBar = false,
            bool flagShowMessage = false, bool showAlert = false, bool showUnexpectedError = false,
            bool useCache = false, bool onlyHeaders = false, bool supportedToMessage = true, bool getBody = true)
        {
            // Unexpected is written by the send path on this same object, which is how this method
            // learns of an unexpected error after the await.
            var options = new RequestOptions
            {
                Data = data,
                Header = header,
                AddPublicKey = addPublicKey,
                OnlyHeaders = onlyHeaders,
                SupportedToMessage = supportedToMessage,
                GetBody = getBody,
            };
            // The first non-null of the three form dictionaries wins; for example, with parameters
            // null and both others set, dictionary is used. A non-null useBaseAddress overrides
            // useBaseServerUrl.
            parameters = parameters ?? dictionary ?? dictionaryParam;
            useBaseServerUrl = useBaseAddress ?? useBaseServerUrl;

            // The key is the route plus the form as JSON, e.g. api/a with {id:"1"} gives
            // api/a{"id":"1"}; the item and request type are not part of it.
            string cacheKey = url + (parameters == null ? "" : JsonConvert.SerializeObject(parameters));
            // A hit skips the network, the progress dialog and all messages, and reports Online
            // even without a connection.
            if (useCache && DbCache.TryGet(cacheKey, out string cached, out _))
            {
                return new Result { Success = true, Online = true, DataRecived = true, Content = cached };
            }

            IDisposable progress = null;
            // Any of the three flags shows the same dialog.
            if (showLoading || showWaiting || showProgressBar)
            {
                progress = Utils.Alert.ProgressDialog(context);
            }

            var result = await RequestWebApiAsync(url, requestType, item, parameters, useCookie, relogin, useBaseServerUrl, options);

            // The private overload catches everything, so the await never throws and the dialog is
            // closed here on every outcome.
            progress?.Dispose();

            // Only successful content is cached. The failure branches are exclusive and checked in
            // order. With showAlert and flagShowMessage both set only the alert shows, and an
            // unexpected error with showUnexpectedError shows the generic alert instead of the
            // reply's message.
            if (result.Success)
            {
                if (useCache)
                {
                    DbCache.Set(cacheKey, result.Content);
                }
            }
            else if (options.Unexpected && showUnexpectedError)
            {
                Utils.ShowAlert(context, Resource.String.an_unknown_error_occurred_please_report_to_system_administrator, InteractiveAlertStyle.Error);
            }
            else if (showAlert && !string.IsNullOrEmpty(result.Message))
            {
                Utils.ShowAlert(context, result.Message, InteractiveAlertStyle.Error);
            }
            else if (flagShowMessage && !string.IsNullOrEmpty(result.Message))
            {
                Utils.ToastShow(context, result.Message);
            }
            return result;
        }

        /// <summary>
        /// A request whose failure to reach the service reads as unavailableMessage.
        /// </summary>
        public async static Task<Result> RequestWebApiAsync(Context context, string url, RequestTypes requestType, object item,
            string unavailableMessage, bool showUnexpectedError)
        {
            var result = await RequestWebApiAsync(context, url, requestType, item, showUnexpectedError: showUnexpectedError);
            // The message is replaced when the device is offline, the attempt is marked retryable,
            // or the status is 503. A failure whose body carried a message has NeedRetry cleared,
            // so that server text is kept unless the device was offline or the status was 503.
            if (!result.Success && (!result.Online || result.NeedRetry || result.StatusCode == (int)System.Net.HttpStatusCode.ServiceUnavailable))
            {
                result.Message = unavailableMessage;
            }
            return result;
        }

        /// <summary>
        /// Gets a route with the fields of formData as its query.
        /// </summary>
        public static Task<Result> GetApiDataRequestAsync(Context context, string url, Dictionary<string, string> formData)
        {
            // Each value is escaped and a null value becomes empty. For example, url api/list with
            // {q:"a b"} becomes api/list/?q=a%20b, and SetBranchToRequest later adds
            // &InistituteBranch=<branch> because the url already has a query.
            var query = string.Join("&", formData.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value ?? "")));
            if (url.EndsWith('/') == false)
            {
                url = url + "/";
            }
            return RequestWebApiAsync(context, url + "?" + query, RequestTypes.GetData);
        }

        /// <summary>
        /// What a request carries besides its route, type, item and form.
        /// </summary>
        class RequestOptions
        {
            public string Data;
            public Dictionary<string, string> Header;
            public bool AddPublicKey;
            public bool OnlyHeaders;
            public bool SupportedToMessage;
            /// <summary>
            /// Defaults to reading the body; the public overload always sets it from getBody.
            /// </summary>
            public bool GetBody = true;
            /// <summary>
            /// Set when the request ended in an error it did not expect.
            /// </summary>
            public bool Unexpected;
        }

        /// <summary>
        /// Runs up to three attempts on one Result, waiting 512 ms between them, and stops early on
        /// success or when an attempt is not marked retryable. Because the same Result is passed
        /// back in, RetryCount and any flags from an earlier attempt carry into the next. An
        /// exception that escapes an attempt is swallowed and the last result is returned.
        /// </summary>
        async static Task<Result> RequestWebApiAsync(string requestUri, RequestTypes reqType, object item,
            Dictionary<string, string> parameters, bool useCookie, bool relogin, bool useBaseServerUrl, RequestOptions options)
        {
            Result result = new Result();
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    result = await SendRequestWebApiAsync(result, requestUri, reqType, item, parameters, useCookie, relogin, useBaseServerUrl, options);
                    if (result.NeedRetry == false || result.RetryCount == 3 || result.Success == true)
                    {
                        break;
                    }
                    await Task.Delay(512);
                }
            }
            catch { }
            return result;
        }

        async static Task<Result> SendRequestWebApiAsync(Result result, string requestUri, RequestTypes reqType, object item,
            Dictionary<string, string> parameters, bool useCookie, bool relogin, bool useBaseServerUrl, RequestOptions options)
        {
            // Counted before the offline check, so attempts made offline also count; the offline
            // return leaves NeedRetry as the previous attempt set it.
            result.RetryCount++;
            // Blocks this thread with Thread.Sleep while a sign-in runs, so the attempt picks up
            // the token or cookie that sign-in stores.
            WaitForReloginIfNeed();
            var context = Application.Context;
            if (Utils.IsOnline(context) == false)
            {
                result.Online = false;
                result.Message = context.GetString(Resource.String.NotInternet);

                return result;
            }
            else
            {
                result.Online = true;
            }
            try
            {
                Log.Debug("ApiRequest", requestUri);

                var handler = new HttpClientHandler();
                var request = new HttpRequestMessage();
                HttpClient client = null;
                // A stored cookie wins over the bearer token. With no cookie the session token
                // goes in an Authorization header; otherwise the cookie is written by hand.
                if (useCookie)
                {
                    if (string.IsNullOrEmpty(BrimevelApp.Instance.userCookie))
                    {
                        client = new HttpClient(handler)
                        {
                            Timeout = TimeSpan.FromSeconds(AppConstant.PortalTimeout)
                        };

                        var tokenHeader = "Bearer " + BrimevelApp.Instance.sessionToken;
                        request.Headers.Add("Authorization", tokenHeader);
                    }
                    else
                    {
                        var cookie = AppConstant.SESSION_COOKIE + "=" + BrimevelApp.Instance.userCookie;
                        // Turns off the handler's own cookie container so that the hand-written
                        // Cookie header is what gets sent.
                        handler.UseCookies = false;

                        client = new HttpClient(handler)
                        {
                            Timeout = TimeSpan.FromSeconds(AppConstant.PortalTimeout)
                        };

                        request.Headers.Add(AppConstant.COOKIE_KEY, cookie);
                    }
                }
                else
                {
                    // Without useCookie no credentials are sent and the other service timeout
                    // applies.
                    client = new HttpClient(handler)
                    {
                        Timeout = TimeSpan.FromSeconds(AppConstant.ServiceNornevoTimeout)
                    };
                }

                if (options.Header != null)
                {
                    foreach (var h in options.Header)
                    {
                        // TryAddWithoutValidation accepts values that strict header parsing would
                        // reject; a name that belongs on the content, such as Content-Type, is
                        // refused without an error.
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                if (options.AddPublicKey)
                {
                    request.Headers.Add("PublicKey", AppConstant.IsAppParent ? BrimevelApp.Instance.ParentAppKey : BrimevelApp.Instance.StudentAppKey);
                }

                HttpResponseMessage response = null;

                // Only a relative route is prefixed, with the base server or the portal path. On
                // the re-run after a sign-in, relogin is true and requestUri is already the full
                // address built by the first run, so the prefix, item and branch steps are
                // skipped.
                if (relogin == false && requestUri.StartsWith("http") == false)
                {
                    if (useBaseServerUrl == true)
                    {
                        requestUri = AppConstant.BASESERVER_PATH + requestUri;
                    }
                    else
                    {
                        requestUri = PreferencesManager.PortalPath + requestUri;
                    }
                }
                if (reqType == RequestTypes.GetData || reqType == RequestTypes.GetDataById || reqType == RequestTypes.GetWithQuery)
                {
                    if (relogin == false)
                    {
                        if (reqType == RequestTypes.GetDataById)
                        {
                            // For example, api/student/ with item 42 gives api/student/42.
                            requestUri = requestUri.TrimEnd('/') + "/" + item;
                        }
                        else if (reqType == RequestTypes.GetWithQuery && item != null)
                        {
                            // Each public property of item becomes an escaped pair, e.g. new {
                            // Page = 2, Q = "a b" } gives Page=2&Q=a%20b. The pairs are joined
                            // with & if the route already has a query and with ? otherwise.
                            var query = string.Join("&", item.GetType().GetProperties().Select(x => x.Name + "=" + Uri.EscapeDataString(x.GetValue(item)?.ToString() ?? "")));
                            requestUri = requestUri + (requestUri.Contains('?') ? "&" : "?") + query;
                        }
                        requestUri = SetBranchToRequest(requestUri);
                    }
                    request.Method = HttpMethod.Get;
                    request.RequestUri = new Uri(requestUri);
                }
                else if (reqType == RequestTypes.Get)
                {
                    // Plain Get sends the route as it is, with no item and no branch.
                    request.Method = HttpMethod.Get;
                    request.RequestUri = new Uri(requestUri);
                }
                else if (reqType == RequestTypes.SendDataByDynamic)
                {
                    // Wraps item with the current branch. The body is serialized as UTF-16
                    // (Encoding.Unicode), which StringContent declares as its charset.
                    var model = new
                    {
                        Item = item,
                        InistituteBranch = PreferencesManager.CurrentBranch,
                    };
                    var requestContenet = JsonConvert.SerializeObject(model);
                    var c = new StringContent(requestContenet, Encoding.Unicode, "application/json");
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(requestUri);
                    request.Content = c;

                }
                else if (reqType == RequestTypes.PostDataByDictionary)
                {
                    // The branch is added to the caller's own dictionary, and the ContainsKey
                    // check keeps later attempts from adding it twice. A null form throws here and
                    // ends in the generic catch as an unexpected error.
                    if (parameters.ContainsKey("InistituteBranch") == false)
                    {
                        parameters.Add("InistituteBranch", PreferencesManager.CurrentBranch.ToString());
                    }
                    var c = new FormUrlEncodedContent(parameters);
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(requestUri);
                    request.Content = c;
                }
                else if (reqType == RequestTypes.Post || reqType == RequestTypes.PostData)
                {
                    // Post serializes item and PostData sends options.Data unchanged; a null body
                    // becomes an empty string.
                    var requestContenet = reqType == RequestTypes.Post ? JsonConvert.SerializeObject(item) : options.Data;
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(requestUri);
                    request.Content = new StringContent(requestContenet ?? "", Encoding.UTF8, "application/json");
                }


                Log.Debug("ApiRequest", request.Method + " " + request.RequestUri);
                response = await client.SendAsync(request);

                // SendAsync buffers the body by default, so the response can still be read after
                // the client is disposed.
                client.Dispose();
                if (useCookie)
                {
                    handler?.Dispose();
                }
                // Re-run closure for GetResultFromResponse: it repeats this request through the
                // retry loop with relogin set and a fresh Result, using the requestUri already
                // built above.
                var task = new Func<Task<Result>>(async () => await RequestWebApiAsync(requestUri, reqType, item, parameters, useCookie, true, useBaseServerUrl, options));

                result = await GetResultFromResponse(result, context, response, task, relogin, options);
            }
            catch (HttpRequestException ex)
            {
                // Connection failures and timeouts, which HttpClient reports as
                // TaskCanceledException, are retryable but not marked unexpected.
                result.Success = false;
                result.Message = context.GetString(Resource.String.ProblemInConnecting);
                result.NeedRetry = true;
                LogError(ex);
            }
            catch (TaskCanceledException ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ProblemInConnecting);
                result.NeedRetry = true;
                ErrorManager.AddLog(ex, requestUri);
            }
            catch (Java.Lang.Exception ex)
            {
                // Any other Java or .NET exception is also retryable and sets Unexpected, which
                // lets the public overload show the generic error alert.
                result.Success = false;
                result.Message = context.GetString(Resource.String.msg_error_in_process_data);
                result.NeedRetry = true;
                options.Unexpected = true;
                ErrorManager.AddLog(ex, requestUri);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.msg_error_in_process_data);
                result.NeedRetry = true;
                options.Unexpected = true;
                ErrorManager.AddLog(ex, requestUri);
            }
            return result;
        }


        static async Task<Result> GetResultFromResponse(Result result, Context context, HttpResponseMessage response, Func<Task<Result>> task, bool relogin, RequestOptions options)
        {
            // IsContentEncrypted is true when the reply carries that header at all, whatever its
            // value.
            result.StatusCode = (int)response.StatusCode;
            result.IsContentEncrypted = response.Headers.Contains("IsContentEncrypted");
            if (response.IsSuccessStatusCode)
            {
                result.Success = true;
                // OnlyHeaders replaces the body with a JSON object of header names to value
                // arrays, e.g. {"X-Total":["5"]}; with neither option set Content stays unset.
                if (options.OnlyHeaders)
                {
                    result.Content = JsonConvert.SerializeObject(response.Headers.ToDictionary(x => x.Key, x => x.Value.ToArray()));
                }
                else if (options.GetBody)
                {
                    result.Content = await response.Content.ReadAsStringAsync();
                }
                result.DataRecived = true;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                // A 500 is not marked retryable by this branch.
                result.Success = false;
                result.Message = context.GetString(Resource.String.internal_server_error);
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized && !relogin)
            {
                #region re login
                // A first 401 signs in again and replaces the result with the re-run's result. The
                // re-run carries relogin, so a second 401 falls to the generic branch instead of
                // looping. If the sign-in fails, the result keeps this attempt's status and
                // values.
                var relogingResult = await LoginAsync(context);
                if (relogingResult.Success)
                {
                    result = await task();
                }
                #endregion

            }
            else
            {
                result.Success = false;
                // For example, a 404 gives the server_response_error text followed by -NotFound,
                // and the attempt is retried.
                result.Message = context.GetString(Resource.String.server_response_error) + "-" + response.StatusCode.ToString();
                result.NeedRetry = true;
            }
            if (!result.Success && options.SupportedToMessage)
            {
                try
                {
                    // Reads an OperationResult message from the failed reply's body. When one is
                    // present it replaces the local message and clears NeedRetry, so the retry
                    // loop stops; a body that is not JSON is ignored.
                    var message = JsonConvert.DeserializeObject<OperationResult>(await response.Content.ReadAsStringAsync())?.Message;
                    if (!string.IsNullOrEmpty(message))
                    {
                        result.Message = message;
                        result.NeedRetry = false;
                    }
                }
                catch { }
            }
            return result;
        }


        /// <summary>
        /// Sends one upload without retries, with a five-minute timeout and the same
        /// cookie-or-token choice as ordinary requests. The body is the file at LocalFilePath, or
        /// LocalFileBinary when no path is given, wrapped so that progress reaches
        /// uploadModel.Progress. The UploadPath header names the server path. Cancelling through
        /// the progress token ends with OperationCanceled set and no message.
        /// </summary>
        public async static Task<Result> UploadAsync(Context context, UploadFileApiModel uploadModel, bool useCookie = true)
        {
            Result result = new Result();
            if (Utils.IsOnline(context) == false)
            {
                result.Online = false;
                result.Message = context.GetString(Resource.String.NotInternet);

                return result;
            }
            else
            {
                result.Online = true;
            }
            try
            {
                var handler = new HttpClientHandler();

                var client = new HttpClient(handler)
                {
                    Timeout = TimeSpan.FromMinutes(5)
                };

                if (useCookie)
                {
                    if (string.IsNullOrEmpty(BrimevelApp.Instance.userCookie))
                    {
                        var tokenHeader = "Bearer " + BrimevelApp.Instance.sessionToken;
                        client.DefaultRequestHeaders.Add("Authorization", tokenHeader);
                    }
                    else
                    {
                        handler.UseCookies = false;
                        client.DefaultRequestHeaders.Add(AppConstant.COOKIE_KEY, AppConstant.SESSION_COOKIE + "=" + BrimevelApp.Instance.userCookie);
                    }
                }
                HttpResponseMessage response = null;

                Stream inputStream = null;
                if (string.IsNullOrEmpty(uploadModel.LocalFilePath))
                {
                    inputStream = new MemoryStream(uploadModel.LocalFileBinary);
                }
                else
                {
                    inputStream = new FileStream(uploadModel.LocalFilePath, FileMode.Open);
                }
                var postContent = new ProgressableStreamContent(inputStream, uploadModel.Progress);

                var requestUri = PreferencesManager.PortalPath + AppConstant.Upload;

                client.DefaultRequestHeaders.Add("UploadPath", uploadModel.ServerFilePath);
                response = await client.PostAsync(requestUri, postContent, cancellationToken: uploadModel.Progress.CancelationToken);

                client.Dispose();
                if (useCookie)
                {
                    handler?.Dispose();
                }
                // Success follows the status code alone, and the body is returned as Content
                // either way.
                result.StatusCode = (int)response.StatusCode;
                result.Success = response.IsSuccessStatusCode;
                result.Content = await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ProblemInConnecting);
                LogError(ex);
            }
            catch (Java.Lang.Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.msg_error_in_process_data) + ex.Message;
                ErrorManager.AddLog(ex);
            }
            catch (TaskCanceledException)
            {
                // A timeout also arrives as TaskCanceledException, so it too is reported as a
                // cancel. This clause must stay before OperationCanceledException, from which it
                // derives.
                result.Success = false;
                result.OperationCanceled = true;
            }
            catch (OperationCanceledException)
            {
                result.Success = false;
                result.OperationCanceled = true;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.msg_error_in_process_data) + ex.Message;
                result.NeedRetry = true;
                ErrorManager.AddLog(ex);
            }
            return result;
        }

        /// <summary>
        /// Logs the inner exception when there is one, so the log shows the underlying cause
        /// instead of the wrapper.
        /// </summary>
        static void LogError(HttpRequestException ex)
        {
            if (ex.InnerException == null)
            {
                ErrorManager.AddLog(ex);
            }
            else
            {
                ErrorManager.AddLog(ex.InnerException);
            }
        }

        /// <summary>
        /// Signs a parent in; the reply lists the parent's children, and the caller then signs in
        /// as the chosen child with LoginAsync.
        /// </summary>
        public async static Task<Result> LoginParentAsync(Context context, Dictionary<string, string> parameters)
        {
            // Online starts true and is cleared only by the offline check.
            Result result = new Result { Online = true };
            if (Utils.IsOnline(context) == false)
            {
                result.Online = false;
                result.Message = context.GetString(Resource.String.NotInternet);

                return result;
            }
            try
            {
                // Copies the caller's form before adding the device fields, so the caller's
                // dictionary is unchanged. A form that already has either key throws on Add and
                // ends in the generic catch.
                var form = new Dictionary<string, string>(parameters)
                {
                    { "DeviceUniqueId", MyFirebaseIIDService.GetDeviceID(context.ContentResolver) },
                    { "UserAgent", MyFirebaseIIDService.GetDeviceInfo(context) },
                };
                using (HttpClient client = new HttpClient(new HttpClientHandler()))
                {
                    var c = new FormUrlEncodedContent(form);
                    var requestUri = PreferencesManager.PortalPath + AppConstant.ParentLoginRequest;
                    var response = await client.PostAsync(requestUri, c);
                    result.StatusCode = (int)response.StatusCode;
                    if (response.IsSuccessStatusCode)
                    {
                        result.Content = await response.Content.ReadAsStringAsync();
                        // Success means the server answered. Rejected credentials still give
                        // Success with the server's message or a default one, and only accepted
                        // credentials store the session token.
                        result.Success = true;
                        var loginResult = JsonConvert.DeserializeObject<LoginResponseModel>(result.Content);
                        if (loginResult.Result)
                        {
                            BrimevelApp.Instance.SaveSessionToken(response.Headers);
                        }
                        else
                        {
                            result.Message = string.IsNullOrEmpty(loginResult.Message) ? context.GetString(Resource.String.invalid_user_pass) : loginResult.Message;
                        }
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        result.Success = false;
                        result.Message = context.GetString(Resource.String.internal_server_error);
                    }
                    else
                    {
                        result.Success = false;
                        result.Message = context.GetString(Resource.String.server_response_error);
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ProblemInConnecting);
                LogError(ex);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.msg_error_in_process_data);
                ErrorManager.AddLog(ex);
            }
            return result;
        }

        /// <summary>
        /// Public entry points that only choose the route for the private LoginAsync.
        /// </summary>
        public async static Task<Result> LoginAsync(Context context, bool addLog = false, Dictionary<string, string> parameters = null, string academyId = null, int id = 0)
        {
            return await LoginAsync(context, AppConstant.LoginRequest, addLog, parameters, academyId, id);
        }

        public async static Task<Result> OldLoginAsync(Context context, bool addLog = false, Dictionary<string, string> parameters = null, string academyId = null, int id = 0)
        {
            return await LoginAsync(context, AppConstant.OldLoginRequest, addLog, parameters, academyId, id);
        }

        /// <summary>
        /// Posts the sign-in form to route; a 404 from the token route falls back to the cookie
        /// route. Without a form it is rebuilt from the academy row that is logged in (the silent
        /// re-login), as the child the parent app is signed in as; a form given marks its academy
        /// row as signed in.
        /// </summary>
        async static Task<Result> LoginAsync(Context context, string route, bool addLog, Dictionary<string, string> parameters, string academyId, int id)
        {
            Result result = new Result { Online = true };
            if (Utils.IsOnline(context) == false)
            {
                result.Online = false;
                result.Message = context.GetString(Resource.String.NotInternet);

                return result;
            }
            try
            {
                // Starts a timer that clears reLogining 2002 ms from now. The awaiter is never
                // awaited, so the timer runs alongside the sign-in and bounds how long a hung
                // sign-in can hold requests.
                var ansync = Task.Run(async () =>
                {
                    await Task.Delay(2002);
                    if (reLogining)
                    {
                        reLogining = false;
                    }
                }).GetAwaiter();
                // Raised after the timer starts and cleared on each return below; the 404 fallback
                // clears it through the nested call's own exit.
                reLogining = true;
                DB db = new DB();

                bool formGiven = parameters != null;
                if (!formGiven)
                {
                    // The silent path uses the first academy row marked as logged in; with none it
                    // returns without sending anything.
                    var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                    if (academy == null)
                    {
                        reLogining = false;
                        return result;
                    }
                    parameters = new Dictionary<string, string>
                    {
                        { "UserName",academy.UserName},
                        { "Password",academy.Password },
                        { "AcademyId",academy.AcademyId },
                        { "InstituteBranch",academy.BranchId.ToString() },
                        { "AppType",AppConstant.AppUserType },
                        { "IsDemoParent", AppConstant.IsDemoParent?"1":"0" },
                    };
                    // The parent app signs in with the logged-in child's credentials; CreateTable
                    // makes sure the child table exists before it is queried.
                    if (AppConstant.IsAppParent)
                    {
                        db.CreateTable<Tbl_Child>();
                        var child = db.Table<Tbl_Child>().FirstOrDefault(x => x.IsLogin);
                        if (child != null)
                        {
                            parameters["UserName"] = child.UserName;
                            parameters["Password"] = child.Password;
                        }
                    }

                    // Points the portal at the academy's address, which later requests also use.
                    PreferencesManager.PortalPath = academy.PortalUrl;
                }
                // Set on the dictionary itself, so a caller's form gains these keys, and on the
                // 404 fallback they are simply overwritten.
                parameters["DeviceUniqueId"] = MyFirebaseIIDService.GetDeviceID(context.ContentResolver);
                parameters["UserAgent"] = MyFirebaseIIDService.GetDeviceInfo(context);

                var handler = new HttpClientHandler();

                using (HttpClient client = new HttpClient(handler))
                {
                    var c = new FormUrlEncodedContent(parameters);
                    var requestUri = PreferencesManager.PortalPath + route;
                    var response = await client.PostAsync(requestUri, c);
                    result.StatusCode = (int)response.StatusCode;
                    // A 404 on the token route retries on the cookie route with the same form;
                    // because the form is then non-null, that call takes the form-given path.
                    if (response.StatusCode == System.Net.HttpStatusCode.NotFound && route == AppConstant.LoginRequest)
                    {
                        return await OldLoginAsync(context, addLog, parameters, academyId, id);
                    }
                    else if (response.IsSuccessStatusCode)
                    {
                        result.Content = await response.Content.ReadAsStringAsync();
                        result.Success = true;
                        // Success only says the server answered; SuccessLogin marks accepted
                        // credentials.
                        var loginResult = JsonConvert.DeserializeObject<LoginResponseModel>(result.Content);
                        if (loginResult.Result)
                        {
                            result.SuccessLogin = true;
                            BrimevelApp.Instance.SaveSessionToken(response.Headers);

                            //save userinfo into file
                            PreferencesManager.FullName = loginResult.Name;
                            // StandardCode is the user name actually sent, which in the parent app
                            // is the child's.
                            PreferencesManager.StandardCode = parameters["UserName"];
                            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            string userInfoFile = Path.Combine(folder, "userinfo");
                            byte[] imageBytes = null;
                            if (loginResult.Image != null)
                            {
                                imageBytes = Utils.DecodeString64ToByte(loginResult.Image);
                            }

                            // Every row with this academyId gets the new credentials and image,
                            // but only the row whose Id equals id is marked logged in; other rows
                            // keep their IsLogin value.
                            if (formGiven)
                            {
                                var academys = db.Table<Tbl_Academy>().Where(x => x.AcademyId == academyId).ToList();
                                foreach (var academyRow in academys)
                                {
                                    if (academyRow.Id == id)
                                    {
                                        academyRow.IsLogin = true;
                                    }
                                    academyRow.UserName = parameters["UserName"];
                                    academyRow.Password = parameters["Password"];
                                    if (imageBytes != null)
                                    {
                                        // The image is decoded from base64 and encoded again
                                        // before it is stored.
                                        academyRow.UserImageView = Convert.ToBase64String(imageBytes);
                                    }
                                    db.Update(academyRow);
                                }
                            }

                            // Overwrites the userinfo file with three CRLF-ended lines: the
                            // cookie, or the session token when there is no cookie, then the full
                            // name, then the user name.
                            using (var outputStream = new StreamWriter(userInfoFile))
                            {
                                var text = (string.IsNullOrEmpty(BrimevelApp.Instance.userCookie) ? BrimevelApp.Instance.sessionToken : BrimevelApp.Instance.userCookie) + "\r\n";
                                text += PreferencesManager.FullName + "\r\n";
                                text += PreferencesManager.StandardCode + "\r\n";
                                outputStream.Write(text);
                            }
                            reLogining = false;
                            return result;
                        }
                        else
                        {
                            // Rejected credentials keep Success true, with the server's message or
                            // a default one.
                            result.Message = string.IsNullOrEmpty(loginResult.Message) ? context.GetString(Resource.String.invalid_user_pass) : loginResult.Message;
                        }
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        result.Success = false;
                        result.Message = context.GetString(Resource.String.internal_server_error);
                    }
                    else
                    {
                        result.Success = false;
                        result.Message = context.GetString(Resource.String.server_response_error);
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ProblemInConnecting);
                LogError(ex);
            }
            catch (Java.Lang.Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.msg_error_in_process_data);
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.msg_error_in_process_data);
                ErrorManager.AddLog(ex);
            }
            // Reached on rejected credentials and on every failure, so requests waiting on the
            // flag resume.
            reLogining = false;
            return result;

        }

        /// <summary>
        /// Waits for relogin if need.
        /// </summary>
        private static void WaitForReloginIfNeed()
        {
            // Polls every 20 ms. After 100 polls, about two seconds, it clears the flag itself, so
            // no request waits longer even if the sign-in is still running.
            if (reLogining)
            {
                int i = 0;
                while (reLogining)
                {
                    i++;
                    Thread.Sleep(20);
                    if (i == 100)
                    {
                        reLogining = false;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the current branch to the query unless the url already has it. For example, api/x
        /// becomes api/x/?InistituteBranch=3 and api/x?a=1 becomes
        /// api/x?a=1&amp;InistituteBranch=3, while a url already containing InistituteBranch= is
        /// returned unchanged.
        /// </summary>
        static string SetBranchToRequest(string requestUri)
        {
            if (requestUri.Contains("InistituteBranch="))
            {
                return requestUri;
            }
            else if (requestUri.Contains('?'))
            {
                requestUri = requestUri + "&InistituteBranch=" + PreferencesManager.CurrentBranch.ToString();
            }
            else
            {
                if (requestUri.EndsWith('/') == false)
                {
                    requestUri = requestUri + "/";
                }
                requestUri = requestUri + "?InistituteBranch=" + PreferencesManager.CurrentBranch.ToString();
            }
            return requestUri;
        }
    }
}
