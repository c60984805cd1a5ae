/*
 * Sends the teacher app's web API calls, uploads files and signs the user in again when the server
 * answers 401. RequestWebApiAsync loops over SendRequestWebApiAsync, which builds the full URI,
 * attaches a cookie or bearer token and hands the response to GetResultFromResponse. On 401 that
 * method calls LoginAsync, which falls back to OldLoginAsync when the newer login endpoint returns
 * 404, and then replays the request once with relogin set. The static reLogining flag is shared by
 * all of these so that new requests pause briefly while a login is in progress.
 */
using Android.App;
using Android.Content;
using Android.Util;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static Android.Net.Http.SslCertificate;
using static BRIMEVEL.AndroidApp.Teacher.Models.UploadFileApiModel;
using Result = BRIMEVEL.AndroidApp.Teacher.Models.Result;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class HttpClientHelper
    {

        /// <summary>
        /// Set by the login methods while they run. WaitForReloginIfNeed blocks on it, and a timer
        /// task in each login method clears it after about two seconds, so a stuck login cannot
        /// hold requests back for long.
        /// </summary>
        private static bool reLogining = false;

        /// <summary>
        /// The context argument is not passed on; the inner path always uses Application.Context
        /// instead.
        /// </summary>
        public async static Task<Result> RequestWebApiAsync(Context context, string requestUri,
            RequestTypes reqType = RequestTypes.GetData, object item = null, Dictionary<string, string> parameters = null,
            bool useCookie = true, bool relogin = false, bool useBaseServerUrl = false)
        {
            return await RequestWebApiAsync(requestUri, reqType, item, parameters, useCookie, relogin, useBaseServerUrl);
        }

        /// <summary>
        /// Makes up to three attempts and reuses one Result object across them, so RetryCount keeps
        /// counting. Passing relogin true marks the URI as already complete: no portal prefix and
        /// no branch parameter are added to it.
        /// </summary>
        public async static Task<Result> RequestWebApiAsync(string requestUri, RequestTypes reqType = RequestTypes.GetData, object item = null,
            Dictionary<string, string> parameters = null, bool useCookie = true, bool relogin = false, bool useBaseServerUrl = false)
        {
            Result result = new Result();
            try
            {
                // Each attempt increments result.RetryCount inside SendRequestWebApiAsync, so
                // RetryCount reaches 3 on the third pass and this loop never runs a fourth.
                for (int i = 0; i < 3; i++)
                {
                    result = await SendRequestWebApiAsync(result, requestUri, reqType, item, parameters, useCookie, relogin, useBaseServerUrl);
                    // Stops on success, on a failure that did not set NeedRetry, or once the
                    // counter reaches 3. For example, two connection errors followed by a 200 give
                    // RetryCount 3 and Success true.
                    if (result.NeedRetry == false || result.RetryCount == 3 || result.Success == true)
                    {
                        break;
                    }
                    // Waits 512 ms between failed attempts so that a short network drop has a
                    // chance to clear.
                    await Task.Delay(512);
                }
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Performs one attempt and updates the shared result in place. The offline and exception
        /// paths return that same object, but after a 401 followed by a successful login,
        /// GetResultFromResponse can replace it with the result of the replayed request.
        /// </summary>
        async static Task<Result> SendRequestWebApiAsync(Result result, string requestUri, RequestTypes reqType = RequestTypes.GetData, object item = null,
            Dictionary<string, string> parameters = null, bool useCookie = true, bool relogin = false, bool useBaseServerUrl = false, string retry403Uri = null)
        {
            result.RetryCount++;
            // Blocks the calling thread, not just the task, for up to about two seconds while
            // another login is in progress.
            WaitForReloginIfNeed();
            var context = Application.Context;
            // When offline, returns before making any request. NeedRetry is not touched here, so
            // the retry loop decides from whatever value the object already holds.
            if (Utils.IsOnline(context) == false)
            {
                result.Online = false;
                result.Message = context.GetString(Resource.String.OnlineMessage);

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
                // With useCookie, authentication comes from app state: a bearer token when no
                // cookie is stored, otherwise the session cookie. Without useCookie, no
                // credentials are sent and the other timeout constant applies.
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
                        // Automatic cookies are turned off so that the handler does not manage the
                        // Cookie header itself and the value added below is the one sent.
                        handler.UseCookies = false;

                        client = new HttpClient(handler)
                        {
                            Timeout = TimeSpan.FromSeconds(AppConstant.PortalTimeout)
                        };

                        request.Headers.Add(AppConstant.COOKIE_KEY, cookie);
                    }


                    // This header is added only on authenticated clients; SendRequestWebApiAsync
                    // is only ever called here without retry403Uri, so it stays null.
                    if (!string.IsNullOrEmpty(retry403Uri))
                    {
                        client.DefaultRequestHeaders.Add("Retry403Uri", retry403Uri);
                    }
                }
                else
                {
                    client = new HttpClient(handler)
                    {
                        Timeout = TimeSpan.FromSeconds(AppConstant.ServiceNornevoTimeout)
                    };
                }

                HttpResponseMessage response = null;

                // A replayed request after login arrives with relogin true and an already-prefixed
                // URI, so the prefix is added only on the first pass.
                if (relogin == false)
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
                if (reqType == RequestTypes.GetData)
                {
                    if (relogin == false)
                    {
                        // GET requests get the current branch appended to the query string; the
                        // two POST forms carry it in the body instead.
                        requestUri = SetBranchToRequest(requestUri);
                    }
                    request.Method = HttpMethod.Get;
                    request.RequestUri = new Uri(requestUri);
                }
                else if (reqType == RequestTypes.SendDataByDynamic)
                {
                    // The payload is wrapped as {Item, InistituteBranch}, so the server receives
                    // the caller's object under Item alongside the current branch.
                    var model = new
                    {
                        Item = item,
                        InistituteBranch = PreferencesManager.CurrentBranch,
                    };
                    var requestContenet = JsonConvert.SerializeObject(model);
                    // Encoding.Unicode writes the JSON body as UTF-16.
                    var c = new StringContent(requestContenet, Encoding.Unicode, "application/json");
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(requestUri);
                    request.Content = c;

                }
                else if (reqType == RequestTypes.PostDataByDictionary)
                {
                    // Adds the branch to the caller's own dictionary, so later attempts find the
                    // key already present and do not add it twice. A null dictionary throws here,
                    // and the general catch turns that into a retryable failure.
                    if (parameters.ContainsKey("InistituteBranch") == false)
                    {
                        parameters.Add("InistituteBranch", PreferencesManager.CurrentBranch.ToString());
                    }
                    var c = new FormUrlEncodedContent(parameters);
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(requestUri);
                    request.Content = c;
                }


                Log.Debug("ApiRequest", request.Method + " " + request.RequestUri);
                response = await client.SendAsync(request);

                client.Dispose();
                if (useCookie)
                {
                    handler?.Dispose();
                }
                // Replays the request with relogin true and the URI as it is now, already prefixed
                // and carrying the branch, so nothing is appended twice. A second 401 on that
                // replay falls through to the generic error branch instead of logging in again.
                var task = new Func<Task<Result>>(async () => await RequestWebApiAsync(requestUri, reqType, item, parameters, useCookie, true));

                // The client passed here has already been disposed; GetResultFromResponse only
                // reads the response.
                result = await GetResultFromResponse(result, context, response, task, relogin, client);
            }
            catch (HttpRequestException ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErorrConnection);
                result.NeedRetry = true;
                LogError(ex);
            }
            catch (Java.Lang.Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErrorRequest);
                result.NeedRetry = true;
                ErrorManager.AddLog(ex, requestUri);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErrorRequest);
                result.NeedRetry = true;
                ErrorManager.AddLog(ex, requestUri);
            }
            return result;
        }


        /// <summary>
        /// Maps the status code to the Result. Only a 2xx reads the body and sets DataRecived, and
        /// only the generic error branch marks the failure as retryable, so 500 responses are not
        /// retried.
        /// </summary>
        static async Task<Result> GetResultFromResponse(Result result, Context context, HttpResponseMessage response, Func<Task<Result>> task, bool relogin, HttpClient client)
        {
            if (response.IsSuccessStatusCode)
            {
                result.Success = true;
                result.Content = await response.Content.ReadAsStringAsync();
                result.DataRecived = true;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.InternalServer);
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized && !relogin)
            {
                #region re login   
                // On 401, signs in again with the stored academy account and, if that works,
                // returns the replayed request's result instead of the current one. If the login
                // fails, the current result is returned with none of its fields changed here.
                var relogingResult = await LoginAsync(context);
                if (relogingResult.Success)
                {
                    result = await task();
                }
                #endregion                

            }
            else
            {
                // For example, a 404 gives the received-error text followed by "-NotFound" and
                // asks the loop to try again.
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErorrRecived) + "-" + response.StatusCode.ToString();
                result.NeedRetry = true;
            }
            return result;
        }


        /// <summary>
        /// Posts one file in a single attempt, with a five-minute timeout. With useCookie only the
        /// bearer token is sent, never the cookie, and the retry loop of RequestWebApiAsync is not
        /// used.
        /// </summary>
        public async static Task<Result> UploadAsync(Context context, UploadFileApiModel uploadModel, bool useCookie = true)
        {
            Result result = new Result();
            if (Utils.IsOnline(context) == false)
            {
                result.Online = false;
                result.Message = context.GetString(Resource.String.OnlineMessage);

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
                    var tokenHeader = "Bearer " + BrimevelApp.Instance.sessionToken;
                    client.DefaultRequestHeaders.Add("Authorization", tokenHeader);
                }
                HttpResponseMessage response = null;

                // An empty LocalFilePath means the bytes come from LocalFileBinary; otherwise the
                // file is opened from disk and must exist, or FileStream throws.
                Stream inputStream = null;
                if (string.IsNullOrEmpty(uploadModel.LocalFilePath))
                {
                    inputStream = new MemoryStream(uploadModel.LocalFileBinary);
                }
                else
                {
                    inputStream = new FileStream(uploadModel.LocalFilePath, FileMode.Open);
                }
                // ProgressableStreamContent reports upload progress through uploadModel.Progress
                // while the stream is being sent.
                var postContent = new ProgressableStreamContent(inputStream, uploadModel.Progress);

                var requestUri = PreferencesManager.PortalPath + "Api/Teacher/Upload";

                // Tells the server where to store the file; the target path travels in this
                // header, not in the URI.
                client.DefaultRequestHeaders.Add("UploadPath", uploadModel.ServerFilePath);
                // The Progress object's token lets the user cancel. A cancel, and in HttpClient an
                // elapsed timeout as well, surfaces as TaskCanceledException.
                response = await client.PostAsync(requestUri, postContent, cancellationToken: uploadModel.Progress.CancelationToken);

                client.Dispose();
                if (useCookie)
                {
                    handler?.Dispose();
                }
                // The body is read whatever the status, so a server error message still reaches
                // Content.
                result.Success = response.IsSuccessStatusCode;
                result.Content = await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErorrConnection);
                LogError(ex);
            }
            catch (Java.Lang.Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErrorRequest) + ex.Message;
                ErrorManager.AddLog(ex);
            }
            catch (TaskCanceledException)
            {
                // Cancellation sets OperationCanceled with no message and no retry flag, so the
                // caller can tell a user abort from a failure.
                result.Success = false;
                result.OperationCanceled = true;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErrorRequest) + ex.Message;
                result.NeedRetry = true;
                ErrorManager.AddLog(ex);
            }
            return result;
        }

        /// <summary>
        /// Logs the inner exception when there is one, since HttpRequestException usually wraps the
        /// socket or TLS error that caused it.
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
        /// With addLog false, the credentials come from the academy row marked IsLogin, and the
        /// method returns a non-successful result if no row is marked. With addLog true, the caller
        /// must supply parameters containing UserName and Password, and must pass the academyId and
        /// row id to mark as logged in.
        /// </summary>
        public async static Task<Result> LoginAsync(Context context, bool addLog = false, Dictionary<string, string> parameters = null, string academyId = null, int id = 0)
        {
            Result result = new Result { Online = true };
            if (Utils.IsOnline(context) == false)
            {
                result.Online = false;
                result.Message = context.GetString(Resource.String.OnlineMessage);

                return result;
            }
            try
            {
                // Starts a background timer that clears reLogining after 2002 ms even if this
                // login stalls. The awaiter is never used.
                var ansync = Task.Run(async () =>
                {
                    await Task.Delay(2002);
                    if (reLogining)
                    {
                        reLogining = false;
                    }
                }).GetAwaiter();
                // Raised after the timer starts, so requests entering WaitForReloginIfNeed wait
                // until this method finishes or about two seconds pass.
                reLogining = true;
                DB db = new DB();

                if (addLog == false)
                {
                    var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                    if (academy == null)
                    {
                        return result;
                    }
                    parameters = new Dictionary<string, string>
                    {
                        { "UserName",academy.UserName},
                        { "Password",academy.Password },
                        { "AcademyId",academy.AcademyId },
                        { "InstituteBranch",academy.BranchId.ToString() },
                        { "AppType",AppConstant.AppUserType },
                        { "AddLogLogin","0" },
                    };

                    // The stored account decides which portal is used, and this sets the base URL
                    // for every later request.
                    PreferencesManager.PortalPath = academy.PortalUrl;
                }
                // Dictionary.Add throws if the caller already supplied these keys; that exception
                // is caught below as a request error.
                parameters.Add("DeviceUniqueId", MyFirebaseIIDService.GetDeviceID(context.ContentResolver));
                parameters.Add("UserAgent", MyFirebaseIIDService.GetDeviceInfo(context));

                var handler = new HttpClientHandler();

                using (HttpClient client = new HttpClient(handler))
                {
                    //set demo accouunt

                    if (parameters.TryGetValue("UserName", out string userName) && parameters.TryGetValue("Password", out string password))
                    {
                        // Must run before the URI is built below, because it can switch
                        // PortalPath.
                        SetDemo(userName, password);
                    }

                    var c = new FormUrlEncodedContent(parameters);
                    var requestUri = PreferencesManager.PortalPath + "Api/Login/Login";
                    var response = await client.PostAsync(requestUri, c);
                    // A 404 means the portal has no new login endpoint, so the older one is tried
                    // with the same dictionary, which already includes the device fields.
                    if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        return await OldLoginAsync(context, addLog, parameters, academyId, id);
                    }
                    else if (response.IsSuccessStatusCode)
                    {
                        result.Content = await response.Content.ReadAsStringAsync();
                        result.Success = true;
                        var loginResult = JsonConvert.DeserializeObject<LoginResponseModel>(result.Content);
                        // Result is the server's own login verdict; an HTTP 200 can still carry a
                        // rejected login.
                        if (loginResult.Result)
                        {
                            // Saves the token from the response headers. Later requests send it as
                            // the Bearer header whenever no user cookie is stored.
                            BrimevelApp.Instance.SaveSessionToken(response.Headers);

                            //save userinfo into file
                            PreferencesManager.FullName = loginResult.Name;
                            PreferencesManager.StandardCode = parameters["UserName"];
                            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            string userInfoFile = Path.Combine(folder, "userinfo");
                            byte[] imageBytes = null;
                            if (loginResult.Image != null)
                            {
                                imageBytes = Utils.DecodeString64ToByte(loginResult.Image);
                            }

                            // Updates every row of the given academy with the new credentials and
                            // image, but sets IsLogin only on the row whose Id equals id.
                            if (addLog)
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
                                        academyRow.UserImageView = Convert.ToBase64String(imageBytes);
                                    }
                                    db.Update(academyRow);
                                }
                            }

                            // Overwrites a three-line userinfo file: session token, full name,
                            // then user name.
                            using (var outputStream = new StreamWriter(userInfoFile))
                            {
                                var text = BrimevelApp.Instance.sessionToken + "\r\n";
                                text += PreferencesManager.FullName + "\r\n";
                                text += PreferencesManager.StandardCode + "\r\n";
                                outputStream.Write(text);
                            }
                            // Cleared on this early return too, so waiting requests continue right
                            // away instead of timing out.
                            reLogining = false;
                            return result;
                        }
                        else
                        {
                            // Success stays true from the HTTP step, so this case differs from a
                            // successful login only by the message.
                            result.Message = string.IsNullOrEmpty(loginResult.Message) ? context.GetString(Resource.String.ErrorLogin) : loginResult.Message;
                        }
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        result.Success = false;
                        result.Message = context.GetString(Resource.String.InternalServer);
                    }
                    else
                    {
                        result.Success = false;
                        result.Message = context.GetString(Resource.String.ErorrRecived);
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErorrConnection);
                if (ex.InnerException == null)
                {
                    ErrorManager.AddLog(ex);
                }
                else
                {
                    ErrorManager.AddLog(ex.InnerException);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErrorRequest);
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErrorRequest);
                ErrorManager.AddLog(ex);
            }
            // Reached on every path that does not return early from the successful-login branch or
            // the fallback.
            reLogining = false;
            return result;

        }

        /// <summary>
        /// Same flow as LoginAsync but against the older endpoint. It does not add the device id or
        /// user agent itself, and the first line of userinfo holds the user cookie instead of the
        /// session token.
        /// </summary>
        public async static Task<Result> OldLoginAsync(Context context, bool addLog = false, Dictionary<string, string> parameters = null, string academyId = null, int id = 0)
        {
            Result result = new Result { Online = true };
            if (Utils.IsOnline(context) == false)
            {
                result.Online = false;
                result.Message = context.GetString(Resource.String.OnlineMessage);

                return result;
            }
            try
            {
                var ansync = Task.Run(async () =>
                {
                    await Task.Delay(2002);
                    if (reLogining)
                    {
                        reLogining = false;
                    }
                }).GetAwaiter();
                reLogining = true;
                DB db = new DB();

                if (addLog == false)
                {
                    var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                    if (academy == null)
                    {
                        return result;
                    }
                    parameters = new Dictionary<string, string>
                    {
                        { "UserName",academy.UserName},
                        { "Password",academy.Password },
                        { "AcademyId",academy.AcademyId },
                        { "InstituteBranch",academy.BranchId.ToString() },
                        { "AppType",AppConstant.AppUserType },
                        { "AddLogLogin","0" },
                    };

                    PreferencesManager.PortalPath = academy.PortalUrl;
                }

                var handler = new HttpClientHandler();

                using (HttpClient client = new HttpClient(handler))
                {
                    //set demo accouunt

                    if (parameters.TryGetValue("UserName", out string userName) && parameters.TryGetValue("Password", out string password))
                    {
                        SetDemo(userName, password);
                    }

                    var c = new FormUrlEncodedContent(parameters);
                    // Both login methods post the same form-encoded fields, and only the path
                    // under the portal differs.
                    var requestUri = PreferencesManager.PortalPath + "Api/MobileLogin/PostLogin";
                    var response = await client.PostAsync(requestUri, c);
                    if (response.IsSuccessStatusCode)
                    {
                        result.Content = await response.Content.ReadAsStringAsync();
                        result.Success = true;
                        var loginResult = JsonConvert.DeserializeObject<LoginResponseModel>(result.Content);
                        if (loginResult.Result)
                        {
                            BrimevelApp.Instance.SaveSessionToken(response.Headers);

                            //save userinfo into file
                            PreferencesManager.FullName = loginResult.Name;
                            PreferencesManager.StandardCode = parameters["UserName"];
                            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                            string userInfoFile = Path.Combine(folder, "userinfo");
                            byte[] imageBytes = null;
                            if (loginResult.Image != null)
                            {
                                imageBytes = Utils.DecodeString64ToByte(loginResult.Image);
                            }

                            if (addLog)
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
                                        academyRow.UserImageView = Convert.ToBase64String(imageBytes);
                                    }
                                    db.Update(academyRow);
                                }
                            }

                            using (var outputStream = new StreamWriter(userInfoFile))
                            {
                                // Stores the cookie, not the bearer token, as the first line; the
                                // cookie is what the older login sets up for later requests.
                                var text = BrimevelApp.Instance.userCookie + "\r\n";
                                text += PreferencesManager.FullName + "\r\n";
                                text += PreferencesManager.StandardCode + "\r\n";
                                outputStream.Write(text);
                            }
                            reLogining = false;
                            return result;
                        }
                        else
                        {
                            result.Message = string.IsNullOrEmpty(loginResult.Message) ? context.GetString(Resource.String.ErrorLogin) : loginResult.Message;
                        }
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                    {
                        result.Success = false;
                        result.Message = context.GetString(Resource.String.InternalServer);
                    }
                    else
                    {
                        result.Success = false;
                        result.Message = context.GetString(Resource.String.ErorrRecived);
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErorrConnection);
                if (ex.InnerException == null)
                {
                    ErrorManager.AddLog(ex);
                }
                else
                {
                    ErrorManager.AddLog(ex.InnerException);
                }

            }
            catch (Java.Lang.Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErrorRequest);
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = context.GetString(Resource.String.ErrorRequest);
                ErrorManager.AddLog(ex);
            }
            reLogining = false;
            return result;

        }

        /// <summary>
        /// Returns at the first check that fails. Only when the user name is "11111" and the
        /// password equals the fixed value does it point PortalPath at the demo portal.
        /// </summary>
        private static void SetDemo(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                return;
            }

            if (!userName.Equals("11111"))
            {
                return;
            }

            if (!password.Equals("DEMO_PASSWORD_PLACEHOLDER"))
            {
                return;
            }

            PreferencesManager.PortalPath = "https://demo.portal.example/";
        }

        /// <summary>
        /// Waits for relogin if need.
        /// </summary>
        private static void WaitForReloginIfNeed()
        {
            // Polls every 20 ms. After 100 polls, about two seconds, it clears the flag itself so
            // that a stuck login cannot block the caller forever.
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
        /// Adds the current branch to a GET URI unless it already has one. For branch 3,
        /// ".../Api/X" becomes ".../Api/X/?InistituteBranch=3" and ".../Api/X?a=1" becomes
        /// ".../Api/X?a=1&amp;InistituteBranch=3".
        /// </summary>
        static string SetBranchToRequest(string requestUri)
        {
            // This is a plain substring test, so the name anywhere in the URI, even inside a path
            // segment, counts as the branch already being present.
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
                // A trailing slash is added before the query, so "Api/X" and "Api/X/" produce the
                // same URI.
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
