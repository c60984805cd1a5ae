/*
 * Loads the student's quiz menu from the web API and turns it into a two-card screen. OnCreate
 * sets the layout and title, finds the progress bar and form, then starts InitRequestsAsync.
 * InitRequestsAsync deserializes the response into the model field and calls InitViews only when
 * the server reports success. InitViews reads that model to label, hide or wire each card and
 * button, and the four click handlers each open one quiz or result screen. Going offline cancels
 * requests and hides the form, and reconnecting reruns the whole load.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters.Quiz;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Quiz;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;
using System;

namespace BRIMEVEL.AndroidApp.Student.Screens.Quiz
{
    /// <summary>
    /// Quiz menu with two cards, session quizzes and term ("termic") quizzes. Each card has quiz
    /// and result buttons.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NoActionBar", ScreenOrientation = ScreenOrientation.Portrait, Exported = true)]
    public class QuizSelectorActivity : BaseActivity
    {
        #region Data

        /// <summary>
        /// ShowHideViewWithAnimation switches between these two views. It is called with true once
        /// InitViews has filled the cards, and with false when connectivity drops.
        /// </summary>
        ProgressBar progressBar;
        View mainForm;
        /// <summary>
        /// Stays null until a response arrives with Result true. InitViews reads it without a null
        /// check, so it must only run after this field is assigned.
        /// </summary>
        QuizSelectorModel model;

        #endregion

        #region Utilities

        /// <summary>
        /// Cancels pending requests and hides the form when connectivity drops.
        /// </summary>
        public override void GotToOffLineMode()
        {
            BrimevelApp.Instance.CancelPendingRequests();
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, false);
        }

        /// <summary>
        /// Reconnecting reloads the menu. InitViews removes each click handler before adding it,
        /// so repeated loads do not stack them.
        /// </summary>
        public override void OnInternetConnected()
        {
            InitRequestsAsync();
        }

        #endregion

        public const int MenuId = Resource.Id.menu_quizes;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.screen_quizSelector);

            // The title is passed through the bundle the base class reads, which is why it is set
            // before base.OnCreate.
            var activityState = new Bundle();
            activityState.PutString(ACTIVITY_TITLE, GetString(Resource.String.activity_quizSelector_title));

            base.OnCreate(activityState);

            // Both lookups must come before InitRequestsAsync, because InitViews and
            // GotToOffLineMode use these fields to switch the form and progress bar.
            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            mainForm = FindViewById(Resource.Id.mainForm);

            // The call is not awaited, so OnCreate returns while the request is still running and
            // the progress bar remains visible until InitViews ends.
            InitRequestsAsync();
        }

        async void InitRequestsAsync()
        {
            // On a failed request the progress bar stays and no message is shown.
            var result = await HttpClientHelper.RequestWebApiAsync(this, "Api/Student/GetQuizMenu" + PreferencesManager.ApiVersion, RequestTypes.GetData, null, null, true, false, false);

            if (result.Success)
            {
                // The deserialized object can be null, for example when the content is empty. The
                // two null checks below cover that case, and a null result leaves the screen
                // unchanged.
                var res = JsonConvert.DeserializeObject<QuizSelectorResult>(result.Content);

                // Any non-null result whose Result is not true falls through to the toast branch,
                // which shows the server's Message.
                if (res != null && res.Result == true)
                {
                    // The model is replaced on every successful load, so a reconnect labels the
                    // cards from the newest response.
                    model = res.Data;

                    InitViews();
                }
                else if (res != null)
                {
                    // Reached only when a result was returned.
                    Utils.ToastShow(this, res.Message, true, false);
                }
            }
        }


        /// <summary>
        /// A card is hidden when its title is empty. Inside a visible card, each button is hidden
        /// when its label is empty. Both cards use the same child ids, so each lookup is scoped to
        /// its own card.
        /// </summary>
        void InitViews()
        {
            // The font is loaded once here and applied only to buttons that end up visible with a
            // label.
            var fontLight = FontSystem.Get_iran_sans(this);

            var quizSessionLayout = FindViewById<CardView>(Resource.Id.quizSessionLayout);

            // For example, if SessionQuizTitle is null or "", the whole session card is set to
            // Gone and its two button labels are never read.
            if (string.IsNullOrEmpty(model.SessionQuizTitle) == false)
            {
                var textTitle = quizSessionLayout.FindViewById<WelnenexTextView>(Resource.Id.textTitle);
                textTitle.Text = model.SessionQuizTitle;

                var quizesButton = quizSessionLayout.FindViewById<Button>(Resource.Id.quizesButton);
                if (string.IsNullOrEmpty(model.SessionQuizesTitle))
                {
                    quizesButton.Visibility = ViewStates.Gone;
                }
                else
                {
                    quizesButton.Typeface = fontLight;
                    quizesButton.Text = model.SessionQuizesTitle;
                    quizesButton.Click -= BtnSessionQuizQuizes_Click;
                    quizesButton.Click += BtnSessionQuizQuizes_Click;
                }

                var quizResultButton = quizSessionLayout.FindViewById<Button>(Resource.Id.quizResultButton);
                if (string.IsNullOrEmpty(model.SessionQuizResultTitle))
                {
                    quizResultButton.Visibility = ViewStates.Gone;
                }
                else
                {
                    quizResultButton.Typeface = fontLight;
                    quizResultButton.Text = model.SessionQuizResultTitle;
                    quizResultButton.Click -= BtnSessionQuizResult_Click;
                    quizResultButton.Click += BtnSessionQuizResult_Click;
                }

            }
            else
            {
                quizSessionLayout.Visibility = ViewStates.Gone;
            }

            // The termic fields fill the card whose id is pastQuizLayout. It uses the same child
            // ids as the session card, which is why each lookup goes through pastQuizLayout.
            var pastQuizLayout = FindViewById<CardView>(Resource.Id.pastQuizLayout);
            if (string.IsNullOrEmpty(model.TermicQuizTitle) == false)
            {

                var textTitle = pastQuizLayout.FindViewById<WelnenexTextView>(Resource.Id.textTitle);
                textTitle.Text = model.TermicQuizTitle;

                var quizesButton = pastQuizLayout.FindViewById<Button>(Resource.Id.quizesButton);
                if (string.IsNullOrEmpty(model.TermicQuizesTitle))
                {
                    quizesButton.Visibility = ViewStates.Gone;
                }
                else
                {
                    quizesButton.Typeface = fontLight;
                    quizesButton.Text = model.TermicQuizesTitle;
                    quizesButton.Click -= BtnTermicQuizQuizes_Click;
                    quizesButton.Click += BtnTermicQuizQuizes_Click;
                }

                var quizResultButton = pastQuizLayout.FindViewById<Button>(Resource.Id.quizResultButton);
                if (string.IsNullOrEmpty(model.TermicQuizResultTitle))
                {
                    quizResultButton.Visibility = ViewStates.Gone;
                }
                else
                {
                    quizResultButton.Typeface = fontLight;
                    quizResultButton.Text = model.TermicQuizResultTitle;
                    quizResultButton.Click -= BtnTermicQuizResult_Click;
                    quizResultButton.Click += BtnTermicQuizResult_Click;
                }
            }
            else
            {
                pastQuizLayout.Visibility = ViewStates.Gone;
            }

            // Shown last so the cards appear already filled in.
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        /// <summary>
        /// Each of the four handlers starts its screen with no extras and does not call Finish.
        /// Pressing back therefore returns to this menu.
        /// </summary>
        private void BtnTermicQuizResult_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(QuizTermicResultActivity));
            this.StartActivity(intent);
        }

        private void BtnTermicQuizQuizes_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(QuizTermicActivity));
            this.StartActivity(intent);
        }

        private void BtnSessionQuizResult_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(QuizSessionResultActivity));
            this.StartActivity(intent);
        }

        private void BtnSessionQuizQuizes_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(QuizSessionActivity));
           this.StartActivity(intent);
        }
    }
}
