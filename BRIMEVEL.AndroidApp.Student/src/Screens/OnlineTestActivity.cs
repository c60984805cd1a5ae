/*
 * Runs one test on screen. OnCreate reads the ids from the intent extras and wires the buttons.
 * InitRequestsAsync first asks the server for the test's ids when a session test comes from the
 * calendar, then loads the test into model and shows question 0. ShowQuestion keeps the shown
 * position in index and binds that question. SendAnswerAsync reads index and posts that question's
 * answer before every move and before FinishTestAsync posts the finish request. joinTestId is
 * shared by every request, and a reconnect reloads the whole test.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.SweetAlerts;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters.OnlineTest;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.OnlineTest;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// An in-app test: a term's test (JoinTestID, LastEntryID, TermTestID) or a session's
    /// (IsSessionTest with SessionTestID, or with the calendar's CalendarID, which
    /// ParticipatingTest turns into the test's ids). The test's files and one question at a time
    /// are shown; an option or a text answers it, each answer is sent when the student moves on,
    /// and Finish ends the test and answers Ok.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class OnlineTestActivity : BaseActivity
    {
        /// <summary>
        /// Prefix of every extra name this screen reads, so a caller must put its extras under KEY
        /// plus the name, for example KEY + "JoinTestID".
        /// </summary>
        const string KEY = "BRIMEVEL.AndroidApp.Student.Screens.OnlineTestActivity.";

        bool isSessionTest;
        /// <summary>
        /// These ids fill every test URL. testId holds the session test's id or the term test's id,
        /// depending on isSessionTest, and the server can replace all three before the test loads.
        /// </summary>
        string joinTestId, lastEntryId, testId;
        /// <summary>
        /// 0 when the extra is missing; it is read only to look up the test's ids when joinTestId
        /// is empty.
        /// </summary>
        long calendarId;
        /// <summary>
        /// Set by InitRequestsAsync once the test loads; ShowQuestion and SendAnswerAsync read its
        /// Questions.
        /// </summary>
        OnlineTestModel model;
        /// <summary>
        /// Position of the shown question in model.Questions. Only ShowQuestion writes it, after
        /// its range check, and SendAnswerAsync reads it to pick the answer to post.
        /// </summary>
        int index;

        ProgressBar progressBar;
        View mainForm;
        WelnenexTextView tvQuestion, tvNumber, tvRemainTime;
        RecyclerView rvOptions, rvFiles;
        EditText etAnswer;
        Button btnNext, btnPrevious, btnFinish;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_online_test);

            isSessionTest = Intent.GetBooleanExtra(KEY + "IsSessionTest", false);
            calendarId = Intent.GetLongExtra(KEY + "CalendarID", 0);
            joinTestId = Intent.GetStringExtra(KEY + "JoinTestID");
            lastEntryId = Intent.GetStringExtra(KEY + "LastEntryID");
            // Picks which extra holds the test id: SessionTestID for a session test, TermTestID
            // otherwise.
            testId = Intent.GetStringExtra(KEY + (isSessionTest ? "SessionTestID" : "TermTestID"));

            // The base receives a fresh bundle holding TestTitle under ACTIVITY_TITLE, not
            // savedInstanceState.
            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, Intent.GetStringExtra(KEY + "TestTitle"));
            base.OnCreate(bundle);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            mainForm = FindViewById(Resource.Id.mainForm);
            tvQuestion = FindViewById<WelnenexTextView>(Resource.Id.tvQuestion);
            tvNumber = FindViewById<WelnenexTextView>(Resource.Id.tvNumber);
            tvRemainTime = FindViewById<WelnenexTextView>(Resource.Id.tvRemainTime);
            etAnswer = FindViewById<EditText>(Resource.Id.etAnswer);
            rvOptions = FindViewById<RecyclerView>(Resource.Id.rvOptions);
            rvOptions.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            rvFiles = FindViewById<RecyclerView>(Resource.Id.rvFiles);
            rvFiles.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
            btnNext = FindViewById<Button>(Resource.Id.btnNext);
            btnPrevious = FindViewById<Button>(Resource.Id.btnPrevious);
            btnFinish = FindViewById<Button>(Resource.Id.btnFinish);
            // A move first posts the shown answer and only moves when that succeeds. ShowQuestion
            // ignores a target outside the list, so Next on the last question only posts the
            // answer.
            btnNext.Click += async (s, e) => { if (await SendAnswerAsync()) ShowQuestion(index + 1); };
            btnPrevious.Click += async (s, e) => { if (await SendAnswerAsync()) ShowQuestion(index - 1); };
            // The handler is not awaited, so the click returns at once and every outcome is
            // reported through alerts.
            btnFinish.Click += (s, e) => FinishTestAsync();

            // Started without awaiting, so OnCreate returns while the requests run.
            InitRequestsAsync();
        }

        async void InitRequestsAsync()
        {
            // From the calendar only the session is known; the test's ids come from the server.
            if (isSessionTest && string.IsNullOrEmpty(joinTestId) && calendarId != 0)
            {
                // calendarId fills the ParticipatingTest URL template.
                var participating = await HttpClientHelper.RequestWebApiAsync(this, string.Format(AppConstant.ParticipatingTest, calendarId), RequestTypes.GetData);
                if (!participating.Success)
                {
                    ShowFailure(participating);
                    return;
                }
                var sessionTest = JsonConvert.DeserializeObject<SessionTestModel>(participating.Content);
                // The request can succeed while the reply's own Success is false; then its message
                // is shown and the screen closes.
                if (!sessionTest.Success)
                {
                    Utils.ShowAlert(this, sessionTest.Message, InteractiveAlertStyle.Warning, Finish);
                    return;
                }
                // From here on these coded ids replace the extras in the test, answer and finish
                // requests.
                joinTestId = sessionTest.CodedJoinTestID;
                lastEntryId = sessionTest.CodedLastEntryID;
                testId = sessionTest.CodedSessionTestID;
                SetTitle(sessionTest.TestTitle);
            }

            // Both branches use the same three ids, each with its own URL template.
            var url = isSessionTest
                ? string.Format(AppConstant.GetSessionTest, joinTestId, lastEntryId, testId)
                : string.Format(AppConstant.GetOnlineTest, joinTestId, lastEntryId, testId);
            var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
            if (!result.Success)
            {
                ShowFailure(result);
                return;
            }

            model = JsonConvert.DeserializeObject<OnlineTestModel>(result.Content);
            // An error flag, a null list and an empty list all close the screen after the alert,
            // so the code below can rely on at least one question.
            if (model.Error || model.Questions == null || model.Questions.Count == 0)
            {
                Utils.ShowAlert(this, model.Message, InteractiveAlertStyle.Error, Finish);
                return;
            }
            // When the server sends a join id, it replaces the one in use, and later answers and
            // the finish request carry it.
            if (!string.IsNullOrEmpty(model.CodedJoinTestID))
                joinTestId = model.CodedJoinTestID;

            // Seconds become hours, minutes and seconds; for example 3725 shows 01:02:05.
            tvRemainTime.Text = System.TimeSpan.FromSeconds(model.RemainSeconds).ToString(@"hh\:mm\:ss").ToPersianNumberIfNeed();
            // A null file list becomes an empty one, so the adapter always gets a list.
            rvFiles.SetAdapter(new OnlineTestFileAdapter(this, model.Files ?? new List<OnlineTestFileModel>()));
            ShowQuestion(0);
            Utils.ShowHideViewWithAnimation(mainForm, progressBar, true);
        }

        /// <summary>
        /// Offline failures go to OnNoInternetConnected. Any other failure shows the result's
        /// message and leaves the screen open.
        /// </summary>
        void ShowFailure(Models.Result result)
        {
            if (!result.Online)
                OnNoInternetConnected();
            else
                Utils.ShowAlert(this, result.Message, InteractiveAlertStyle.Error);
        }

        void ShowQuestion(int position)
        {
            // Out-of-range positions are ignored and index keeps its value; with 5 questions, both
            // 5 and -1 do nothing.
            if (position < 0 || position >= model.Questions.Count)
                return;
            index = position;
            var question = model.Questions[index];
            // The count is one-based, so index 2 of 5 reads 3/5.
            tvNumber.Text = ((index + 1) + "/" + model.Questions.Count).ToPersianNumberIfNeed();
            tvQuestion.Text = question.Text;

            if (question.IsOptionQuestion)
            {
                // A new adapter is made for each shown question. Its handler captures this
                // question object, creates its Answer on the first choice and stores the chosen
                // option on it.
                var adapter = new OnlineTestOptionAnswerAdapter(this, question.Options ?? new List<OnlineTestAnswerOptionModel>());
                adapter.ItemChanged += option =>
                {
                    question.Answer = question.Answer ?? new OnlineTestAnswerDescriptionModel();
                    question.Answer.OptionAnsweredItem = option;
                };
                rvOptions.SetAdapter(adapter);
                rvOptions.Visibility = ViewStates.Visible;
                etAnswer.Visibility = ViewStates.Gone;
            }
            else
            {
                rvOptions.Visibility = ViewStates.Gone;
                // A question that is neither an option question nor allows text shows no answer
                // field at all.
                etAnswer.Visibility = question.AllowTextAnswer ? ViewStates.Visible : ViewStates.Gone;
                // Refills the field from the text kept on the question, so going back shows what
                // was typed before.
                etAnswer.Text = question.Answer?.Text ?? "";
            }

            // With 5 questions, index 0 disables Previous and index 4 disables Next.
            btnPrevious.Enabled = index > 0;
            btnNext.Enabled = index < model.Questions.Count - 1;
        }

        /// <summary>
        /// Sends the shown question's answer, if it has one; false when the server refused it.
        /// </summary>
        async System.Threading.Tasks.Task<bool> SendAnswerAsync()
        {
            // For a text question the field's content is copied into the question first. Such a
            // question therefore always has an Answer and is always posted, even with empty text.
            var question = model.Questions[index];
            if (!question.IsOptionQuestion && question.AllowTextAnswer)
            {
                question.Answer = question.Answer ?? new OnlineTestAnswerDescriptionModel();
                question.Answer.Text = etAnswer.Text;
            }
            // An option question with no choice made has no Answer. Nothing is posted, and
            // returning true lets the move go on.
            if (question.Answer == null)
                return true;

            // OptionId is null for a text answer, and AnswerText is null for an option answer that
            // never got text.
            var item = new
            {
                CodedJoinTestID = joinTestId,
                CodedQuestionId = question.CodedId,
                question.CodedTermTestAnswerSheetId,
                AnswerText = question.Answer.Text,
                OptionId = question.Answer.OptionAnsweredItem?.Id,
            };
            // This runs on every move away, so a question answered earlier is posted again each
            // time it is left.
            var result = await HttpClientHelper.RequestWebApiAsync(this, isSessionTest ? AppConstant.PostSessionTestAnswer : AppConstant.PostOnlineTestAnswer, RequestTypes.SendDataByDynamic, item);
            if (!result.Success)
            {
                ShowFailure(result);
                // Returning false keeps index where it is, and neither caller moves nor finishes.
                return false;
            }
            return true;
        }

        async void FinishTestAsync()
        {
            // The shown question's answer is posted first; if that fails, the finish request is
            // not sent.
            if (!await SendAnswerAsync())
                return;

            var result = await HttpClientHelper.RequestWebApiAsync(this, isSessionTest ? AppConstant.PostSessionTestAnswerFinish : AppConstant.PostOnlineTestAnswerFinish, RequestTypes.SendDataByDynamic, new { CodedJoinTestID = joinTestId });
            if (!result.Success)
            {
                ShowFailure(result);
                return;
            }
            // The server's OperationResult decides the outcome. Only on Success does the alert's
            // callback set Ok and close the screen; otherwise the test stays open.
            var op = JsonConvert.DeserializeObject<OperationResult>(result.Content);
            Utils.ShowAlert(this, op.Message, op.Success ? InteractiveAlertStyle.Success : InteractiveAlertStyle.Error, () =>
            {
                if (op.Success)
                {
                    SetResult(Android.App.Result.Ok);
                    Finish();
                }
            });
        }

        public override void GotToOffLineMode()
        {
            // Cancels the requests the app has pending when the screen goes offline.
            BrimevelApp.Instance.CancelPendingRequests();
        }

        public override void OnInternetConnected()
        {
            // Reruns the whole load. The calendar lookup is skipped once joinTestId is known,
            // model is replaced, and question 0 is shown again.
            InitRequestsAsync();
        }
    }
}
