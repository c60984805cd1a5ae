/*
 * Shows one session's homework and the student's submitted answer, and sends the teacher's check
 * back to the server. OnCreateView parses the session JSON and entry id from Arguments and binds
 * the views. InitView then builds a read-only practice fragment from the homework stored in the
 * session itself. GetPracticeAnswer fetches the answers from the server and builds a second one.
 * Both child fragments go through the activity's fragment manager under tags derived from TAG, and
 * any earlier fragment with the same tag is removed first. Tapping the answer row posts the switch
 * state and the comment text through SetPracticeTeacher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.Fragment.App;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.OfflineClass.Fragment
{
    public class HomeworkFrag : AndroidX.Fragment.App.DialogFragment
    {
        View view;
        string erroemParam;
        SwitchCompat cbAnswer;
        EditText EvAnswer;
        WelnenexTextView tvNoData;
        TermOfSessionModel currentSession;
        List<TermOfSessionFileModel> homeworkList;
        FragmentPractice fragmentPractice;
        FragmentPractice fragmentPracticeAnswer;
        RelativeLayout rlImportantHomework;
        RelativeLayout rlImportantHomeworkApproval;
        RelativeLayout rlAnswer;
        LinearLayout llMain;
        private string entryId;

        /// <summary>
        /// This is the tag of the homework child fragment. The answer fragment uses TAG + "answer",
        /// so each can be found and replaced on its own.
        /// </summary>
        public const string TAG = "BRIMEVEL.AndroidApp.Teacher.Screens.OfflineClass.Fragment.HomeworkFrag";

        public HomeworkFrag() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.ActivityOffline_frag_homework, container, false);

            if (Arguments != null)
            {
                string mparam = Arguments.GetString("currentSession");
                currentSession = JsonConvert.DeserializeObject<TermOfSessionModel>(mparam);
                entryId = Arguments.GetString("EntryId");
            }

            InitWidget();

            InitView();

            GetPracticeAnswer();

            return view;
        }

        void InitWidget()
        {
            tvNoData = view.FindViewById<WelnenexTextView>(Resource.Id.tvNoData_homework);
            cbAnswer = view.FindViewById<SwitchCompat>(Resource.Id.cbAnswer_homework);
            EvAnswer = view.FindViewById<EditText>(Resource.Id.etAnswer_homework);
            llMain = view.FindViewById<LinearLayout>(Resource.Id.llMain_homework);
            rlImportantHomework = view.FindViewById<RelativeLayout>(Resource.Id.rlImportantHomework);
            rlImportantHomeworkApproval = view.FindViewById<RelativeLayout>(Resource.Id.rlImportantHomeworkApproval);
            rlAnswer = view.FindViewById<RelativeLayout>(Resource.Id.rlAnswer_homework);
            // This click is the only path that sends the teacher's check to the server.
            rlAnswer.Click += RlAnswer_Click;
        }

        private async void RlAnswer_Click(object sender, EventArgs e)
        {
            await SetPracticeTeacher();
        }

        private async void InitView()
        {
            // Without homework the main area is hidden and the no-data text shown.
            // GetPracticeAnswer returns early in the same case, so no answers are requested.
            if (currentSession.HasHomework)
            {
                if (currentSession.ImportantHomework)
                {
                    rlImportantHomework.Visibility = ViewStates.Visible;
                }
                else
                {
                    rlImportantHomework.Visibility = ViewStates.Gone;
                }

                if (currentSession.ImportantHomeworkApproval)
                {
                    rlImportantHomeworkApproval.Visibility = ViewStates.Visible;
                }
                else
                {
                    rlImportantHomeworkApproval.Visibility = ViewStates.Gone;
                }
                homeworkList = currentSession.HomworkList;

                // Views left in the container are cleared before the new fragment is added, so
                // calling this again does not stack content.
                if (homeworkList != null)
                {
                    ((ViewGroup)view.FindViewById<View>(Resource.Id.llHomeWorkMessages_homework)).RemoveAllViews();
                    FragmentTransaction transaction = Activity.SupportFragmentManager.BeginTransaction();
                    // The old fragment with this tag is removed in the same transaction that adds
                    // the new one, so one commit swaps them.
                    AndroidX.Fragment.App.Fragment prev = Activity.SupportFragmentManager.FindFragmentByTag(TAG);
                    if (prev != null)
                    {
                        transaction.Remove(prev);
                    }

                    // Only the first item that FileManager classifies as audio becomes the voice
                    // clip; later audio items stay among the plain files. Example: for items with
                    // ids 4, 7 and 9, where 7 is the first audio file, Audio gets 7 and Files gets
                    // 4 and 9.
                    TermOfSessionFileModel audioModel = homeworkList.FirstOrDefault(x => FileManager.GetFileTypeByName(x.FileName) == FileManager.FileTypes.Audio);

                    FileModel audio = null;
                    if (audioModel != null)
                    {
                        audio = new FileModel()
                        {
                            Id = audioModel.id,
                            File = audioModel.FilePath,
                            IsVoice = true
                        };
                    }

                    List<FileModel> files = new List<FileModel>();

                    // Exclusion is by id, so every item that shares the audio item's id is left
                    // out of Files.
                    foreach (TermOfSessionFileModel m in homeworkList.Where(x => audioModel == null || x.id != audioModel.id))
                    {
                        files.Add(new FileModel()
                        {
                            Id = m.id,
                            File = m.FilePath,
                        });
                    }

                    // The homework text comes straight from the session passed in Arguments, not
                    // from a request.
                    FragmentPracticeModel data = new FragmentPracticeModel()
                    {
                        Audio = audio,
                        Files = files,
                        PracticeText = currentSession.HomeworkText,
                        ReadOnly = true,
                    };

                    // The host activity is passed through an `as` cast, which yields null when the
                    // activity does not implement IBasePractice.
                    fragmentPractice = FragmentPractice.Instance(data, Activity as IBasePractice);
                    transaction.Add(Resource.Id.llHomeWorkMessages_homework, fragmentPractice, TAG);
                    transaction.Commit();
                }
            }
            else
            {
                tvNoData.Visibility = ViewStates.Visible;
                llMain.Visibility = ViewStates.Gone;
            }
        }

        public async void GetPracticeAnswer()
        {
            if (currentSession.PracticeAnswerList != null)
            {
                currentSession.PracticeAnswerList = new List<PracticeAnswerModel>();
            }

            try
            {
                if (!currentSession.HasHomework)
                {
                    return;
                }

                // Answers are looked up by the session's ColendarId plus the entry id. The files
                // and test screens use the session Id instead.
                string Path = $"Api/Teacher/Select_PracticeAnswer?CalendarId={currentSession.ColendarId}&EntryId={entryId}";
                Result result = await HttpClientHelper.RequestWebApiAsync(Activity, Path, RequestTypes.GetData);

                if (!result.Success)
                {
                    Utils.ToastShow(Activity, result.Message, true);
                    return;
                }

                var operationResult = JsonConvert.DeserializeObject<TermOfSessionOperationResult<List<PracticeAnswerModel>>>(result.Content);

                if (!operationResult.Success)
                {
                    Utils.ToastShow(Activity, operationResult.Message, true);
                    return;
                }


                ((ViewGroup)view.FindViewById<View>(Resource.Id.llLocalPracticeAnswer_homework)).RemoveAllViews();
                // The same clear-then-replace steps as in InitView, under the answer tag, keep a
                // reload from leaving a second answer fragment.
                FragmentTransaction transaction2 = Activity.SupportFragmentManager.BeginTransaction();
                AndroidX.Fragment.App.Fragment prev2 = Activity.SupportFragmentManager.FindFragmentByTag(TAG + "answer");
                if (prev2 != null)
                {
                    transaction2.Remove(prev2);
                }

                // Audio is matched by extension alone, and Path.GetExtension keeps the dot and the
                // case. So "a.ogg" becomes the voice clip, while "a.OGG" or "a.mp3" land in Files
                // unless they are text answers.
                PracticeAnswerModel audioModel = operationResult.Items.FirstOrDefault(x => System.IO.Path.GetExtension(x.FilePath) == ".ogg");

                FileModel audio = null;
                if (audioModel != null)
                {
                    audio = new FileModel()
                    {
                        Id = audioModel.Id,
                        File = audioModel.FilePath,
                        IsVoice = true
                    };
                }

                List<FileModel> files = new List<FileModel>();

                // Text answers are left out of Files, because their content is shown as
                // PracticeText instead.
                foreach (PracticeAnswerModel m in operationResult.Items.Where(x => x.IsAnswerText == false && (audioModel == null || x.Id != audioModel.Id)))
                {
                    files.Add(new FileModel()
                    {
                        Id = m.Id,
                        File = m.FilePath,
                    });
                }

                // Only the first text answer supplies the text; when there is none, PracticeText
                // is null.
                FragmentPracticeModel data = new FragmentPracticeModel()
                {
                    Audio = audio,
                    Files = files,
                    PracticeText = operationResult.Items.FirstOrDefault(x => x.IsAnswerText)?.Answer,
                    ReadOnly = true,
                };

                fragmentPracticeAnswer = FragmentPractice.Instance(data, Activity as IBasePractice);
                transaction2.Add(Resource.Id.llLocalPracticeAnswer_homework, fragmentPracticeAnswer, TAG + "answer");
                // After the commit, the teacher comment stored on that same first text answer is
                // loaded into the edit box (null when there is no text answer). The comment
                // therefore starts from what was saved before.
                transaction2.Commit();
                ((TextView)EvAnswer).Text = operationResult.Items.FirstOrDefault(x => x.IsAnswerText)?.TeacherCheckText;


            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e, "");
            }
        }

        /// <summary>
        /// Sends the teacher's check: Accept comes from the switch, CheckedDesc from the comment
        /// box, and TeacherRead is always true.
        /// </summary>
        public async System.Threading.Tasks.Task SetPracticeTeacher()
        {
            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "SessionId", currentSession.Sessionid.ToString() },
                    { "Accept", cbAnswer.Checked ? "1" : "0" },
                    { "CheckedDesc", EvAnswer.Text.ToString() },
                    { "TeacherRead", "1" },
                };

                    // The JSON here is the request body. For example, a checked switch with the
                    // comment "Good" sends Accept true, CheckedDesc "Good" and TeacherRead true,
                    // along with the session's Sessionid.
                    string hash = JsonConvert.SerializeObject(new
                        {
                            SessionId = currentSession.Sessionid,
                            Accept = cbAnswer.Checked,
                            CheckedDesc = EvAnswer.Text?.ToString(),
                            TeacherRead = true
                        });

                    Result result = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/SetPracticeTeacherCheckedDyn", RequestTypes.SendDataByDynamic, hash);

                    // Only a failure reported by the server shows a toast. A failed web call and a
                    // successful save both end without any message.
                    if (result.Success)
                    {
                        var operationResult = JsonConvert.DeserializeObject<OperationResult>(result.Content);

                        if (!operationResult.Success)
                        {
                            Utils.ToastShow(Activity, operationResult.Message, operationResult.Success);
                            return;
                        };
                    }


            }
            catch (Exception e)
            {
                ErrorManager.AddLog(e, "");
            }
        }

    }
}
