/*
 * Relays WebView load events to subscribers. Received errors, page starts and page finishes each
 * raise a matching event with the request or URL, then run the base WebViewClient handling. With
 * no subscribers the events are simply skipped.
 */
using Android.Runtime;
using Android.Webkit;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class MyWebViewClient : WebViewClient
    {
        public event OnErrorRecivedHandler OnErrorRecived;
        public event OnPageRedirectedHandler OnPageRedirected;
        public event OnPageRedirectedHandler OnPageRedirectStarted;
        public delegate void OnErrorRecivedHandler(IWebResourceRequest request, WebResourceError error);
        public delegate void OnPageRedirectedHandler(string url);
        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            OnErrorRecived?.Invoke(request, error);
            base.OnReceivedError(view, request, error);
        }
        public override void OnPageFinished(WebView view, string url)
        {
            // OnPageRedirected fires whenever a page finishes loading, for every URL and not only
            // redirects.
            OnPageRedirected?.Invoke(url);
            base.OnPageFinished(view, url);
        }
        public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
        {
            OnPageRedirectStarted?.Invoke(url);
            base.OnPageStarted(view, url, favicon);
      

        }
    }
}
