/*
 * Sends a GET request to the portal base joined with the given route. The base is read from
 * preferences, or taken from PreferencesManager.PortalPath when that value is empty. The request
 * is authenticated with the app's stored session cookie, or with a bearer token when no cookie is
 * set.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// Plain requests to the academy's portal, which the preferences name (PORTAL_PATH), with the
    /// session's credential.
    /// </summary>
    public static class HttpHelper
    {
        public static async Task<HttpResponseMessage> SendGetRequest(ISharedPreferences preference, string url, string token)
        {
            // The route is appended by plain concatenation, so the base and url must agree on
            // separating slashes.
            var portal = preference.GetString(AppConstant.PORTAL_PATH, "");
            if (string.IsNullOrEmpty(portal))
                portal = PreferencesManager.PortalPath;

            using (var handler = new HttpClientHandler())
            using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(AppConstant.PortalTimeout) })
            {
                var request = new HttpRequestMessage(HttpMethod.Get, portal + url);
                // A non-empty cookie takes precedence, and the token argument is then ignored.
                if (string.IsNullOrEmpty(BrimevelApp.Instance.userCookie))
                {
                    request.Headers.Add("Authorization", "Bearer " + token);
                }
                else
                {
                    // With the handler's own cookie container off, the manually added Cookie
                    // header is sent as written.
                    handler.UseCookies = false;
                    request.Headers.Add(AppConstant.COOKIE_KEY, AppConstant.SESSION_COOKIE + "=" + BrimevelApp.Instance.userCookie);
                }
                var response = await client.SendAsync(request);
                // Buffering the body keeps it readable after the using blocks dispose the client
                // and handler.
                await response.Content.LoadIntoBufferAsync();
                return response;
            }
        }
    }
}
