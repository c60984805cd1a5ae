/*
 * Loads the portal's chat bot page into a JavaScript-enabled web view when the screen is created,
 * and loads it again each time the connection comes back. When the web view client reports a
 * redirect, it hands the web view and the progress bar to Utils.ShowHideViewWithAnimation. Going
 * offline does nothing, so the page already shown stays.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The academy's chat bot (HomePage.HasChatBot): the portal's chat bot page in a web view; the
    /// session's credential goes in its query.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class ChatBotActivity : BaseActivity
    {
        const string ChatBotPage = "Student/ChatBot.aspx";

        WebView webView;
        ProgressBar progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_chat_bot);

            // The base class gets a new bundle that holds only the title, so savedInstanceState is
            // not passed on.
            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, GetString(Resource.String.chat_bot));
            base.OnCreate(bundle);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            webView = FindViewById<WebView>(Resource.Id.webView);
            webView.Settings.JavaScriptEnabled = true;
            var client = new MyWebViewClient();
            client.OnPageRedirected += url => Utils.ShowHideViewWithAnimation(webView, progressBar, true);
            webView.SetWebViewClient(client);

            LoadPage();
        }

        void LoadPage()
        {
            // The session token is used when it is set, otherwise the user cookie. Escaping stops
            // a value such as a+b= from breaking the query, because it is sent as a%2Bb%3D.
            webView.LoadUrl(PreferencesManager.PortalPath + ChatBotPage + "?token=" + System.Uri.EscapeDataString(string.IsNullOrEmpty(BrimevelApp.Instance.sessionToken) ? BrimevelApp.Instance.userCookie : BrimevelApp.Instance.sessionToken));
        }

        public override void GotToOffLineMode()
        {
        }

        public override void OnInternetConnected()
        {
            LoadPage();
        }
    }
}
