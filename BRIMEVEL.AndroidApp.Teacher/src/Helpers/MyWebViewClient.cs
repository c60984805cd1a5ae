/*
 * Relays three WebView callbacks as C# events: load errors go to OnErrorRecived, page start to
 * OnPageRedirectStarted and page finish to OnPageRedirected, with the URL where there is one. The
 * null-conditional invoke makes subscribers optional, and each override still calls the base
 * WebViewClient afterwards.
 */
using Android.Graphics;
using Android.Webkit;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class MyWebViewClient : WebViewClient
    {
        public event OnErrorRecivedHandler OnErrorRecived;
        public delegate void OnErrorRecivedHandler(IWebResourceRequest request, WebResourceError error);

        public event OnPageRedirectedHandler OnPageRedirected;
        public delegate void OnPageRedirectedHandler(string url);

        /// <summary>
        /// Shares the URL-only delegate type with OnPageRedirected.
        /// </summary>
        public event OnPageRedirectedHandler OnPageRedirectStarted;

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            OnErrorRecived?.Invoke(request, error);
            base.OnReceivedError(view, request, error);
        }

        public override void OnPageFinished(WebView view, string url)
        {
            OnPageRedirected?.Invoke(url);
            base.OnPageFinished(view, url);
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            OnPageRedirectStarted?.Invoke(url);
            base.OnPageStarted(view, url, favicon);
        }
    }
}
