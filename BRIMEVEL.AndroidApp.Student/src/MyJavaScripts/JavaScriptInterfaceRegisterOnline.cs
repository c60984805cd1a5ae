/*
 * Exposes an object to WebView script whose exported method passes the two strings it receives on
 * to OnPaymentResultRecived subscribers.
 */
using Android.App;
using Android.Webkit;
using Java.Interop;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.MyJavaScripts
{
    public class JavaScriptInterfaceRegisterOnline : Java.Lang.Object
    {
        Activity context;
        public delegate void OnPaymentResultRecivedHandler(string result, string resultText);
        public event OnPaymentResultRecivedHandler OnPaymentResultRecived;

        public JavaScriptInterfaceRegisterOnline(Activity c)
        {
            context = c;
        }

        /// <summary>
        /// Both attributes are needed for script to see this method. The WebView calls it on its
        /// bridge thread, not the UI thread, so handlers that touch views must switch threads.
        /// </summary>
        [Export][JavascriptInterface]
        public void PaymentResultRecive(string result, string resultText)
        {
            OnPaymentResultRecived?.Invoke(result, resultText);
        }
    }
}
