/*
 * Shows each student of a class session as a row with name, picture, score text and a seek bar,
 * and uses that seek bar as the score editor. When the user moves the bar, the handler marks the
 * student as scored, updates the score text, raises MasterSeekBarProgressChanged with the
 * student's EntryId, and recolours the row through Set_Color. OnBindViewHolder stores the row
 * position in ItemView.Tag, and each handler wired in the view holder reads that Tag to find its
 * student in ListStudentsScore. Taps raise ScoreDetailsClick or open PracticeActivity with a JSON
 * model and send a check-off request, and a bottom sheet offers both when homework exists. The
 * static canChange flag is cleared around the bind-time Progress assignment so that binding is not
 * treated as editing.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;
using Refractored.Controls;
using System.Linq;
using static Xamarin.Essentials.Permissions;
using Exception = System.Exception;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    /// <summary>
    /// Score list for a class session: each student has a seek bar for the score, and its colour
    /// shows the grade band, with links to score details and to homework.
    /// </summary>
    public class ClassScoreAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised by actionScore with the row's seek bar as sender and that row's student entry. It
        /// is invoked without a null check, so a subscriber must be attached before any row is
        /// tapped.
        /// </summary>
        public delegate void ScoreDetailsClickEvent(object sender, StudentsClassScoreModel Model);
        public event ScoreDetailsClickEvent ScoreDetailsClick;
        /// <summary>
        /// Raised only for progress changes made while canChange is true. It carries the student's
        /// EntryId together with the original seek-bar arguments.
        /// </summary>
        public event System.EventHandler<MasterSeekBarProgressChangedEvent> MasterSeekBarProgressChanged;

        /// <summary>
        /// Holds the student list and the pass, con and max scores. It is kept by reference, so an
        /// ExistsClassScore set in the handler is still there when the row is bound again.
        /// </summary>
        ClassScoreModel classScoreModel;
        LayoutInflater inflater;

        /// <summary>
        /// These colours are resolved once in the constructor, so Set_Color does not look up
        /// resources on every bind or drag.
        /// </summary>
        Android.Graphics.Color colorPassHigh;
        Android.Graphics.Color colorConHigh;
        Android.Graphics.Color colorFailHigh;
        Android.Graphics.Color colorNoScore;
        Android.Graphics.Color colorFailLow;

        /// <summary>
        /// The context is used for the inflater and the colour lookups and is not kept afterwards.
        /// </summary>
        public ClassScoreAdapter(Context context, ClassScoreModel classScoreModel)
        {
            this.classScoreModel = classScoreModel;
            inflater = LayoutInflater.From(context);

            colorPassHigh = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.pass_high));
            colorConHigh = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.con_high));
            colorFailHigh = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.fail_high));
            colorNoScore = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.transparent_white_80));
            colorFailLow = new Android.Graphics.Color(ContextCompat.GetColor(context, Resource.Color.fail_low));
        }

        /// <summary>
        /// All listeners are attached once, in the constructor. Because holders are reused for
        /// different positions, each listener reads the current position from ItemView.Tag when it
        /// runs.
        /// </summary>
        public class ClassScoreViewHolder : RecyclerView.ViewHolder
        {
            internal WelnenexTextView tvTitle;
            internal ImageView ivPractice;
            internal CircleImageView ivUser;
            internal ImageView ivScoreDetails;
            internal SeekBar sbMaster;
            internal ImageView ivHat;
            internal TextView tvScore;
            internal View line;
            internal RelativeLayout rlClassScore;

            public ClassScoreViewHolder(ClassScoreAdapter adapter, View itemView) : base(itemView)
            {
                // An exception anywhere in this block is logged and ends the wiring, so the views
                // after the failing line get no handlers.
                try
                {
                    tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
                    ivPractice = itemView.FindViewById<ImageView>(Resource.Id.ivPractice);
                    ivUser = itemView.FindViewById<CircleImageView>(Resource.Id.ivUser);
                    ivScoreDetails = itemView.FindViewById<ImageView>(Resource.Id.ivScoreDetails);
                    sbMaster = itemView.FindViewById<SeekBar>(Resource.Id.sbMaster);
                    tvScore = itemView.FindViewById<TextView>(Resource.Id.tvScore);
                    ivHat = itemView.FindViewById<ImageView>(Resource.Id.ivHat);
                    line = itemView.FindViewById(Resource.Id.line);
                    rlClassScore = itemView.FindViewById<RelativeLayout>(Resource.Id.rlClassScore);

                    // Runs for user drags and for code that sets Progress; canChange keeps
                    // bind-time updates from firing events.
                    sbMaster.ProgressChanged += (s, e) =>
                    {
                        try
                        {
                            if (canChange)
                            {
                                // A missing Tag gives -1, and the list indexer on the next line
                                // then throws, which the catch below logs.
                                var potion = ItemView.Tag.ToInt(-1);
                                StudentsClassScoreModel studentsClassScoreModel = adapter.classScoreModel.ListStudentsScore[potion];
                                // Moving the bar marks the score as given, which affects how the
                                // row is coloured on the next bind.
                                studentsClassScoreModel.ExistsClassScore = true;
                                // The raw progress is shown here, while a bind shows the model's
                                // Score converted through ToInt.
                                tvScore.Text = e.Progress.ToString();

                                // EntryId.Value needs a non-null EntryId. A null one throws, so
                                // the event is not raised and the error is logged.
                                var modelMasterSeekBarProgressChanged = new MasterSeekBarProgressChangedEvent
                                {
                                    EntryId = studentsClassScoreModel.Student.EntryId.Value,
                                    BaseEvent = e
                                };

                                // Invoke on a null event throws; this and the log in the catch
                                // below are why a subscriber is required.
                                adapter.MasterSeekBarProgressChanged.Invoke(s, modelMasterSeekBarProgressChanged);

                                decimal p = adapter.classScoreModel.PassScore;
                                decimal c = adapter.classScoreModel.ConScore;
                                decimal m = adapter.classScoreModel.MaxScore;

                                // Each band comes from pass, con and max scores; the result picks
                                // one case in Set_Color.
                                adapter.Set_Color(this, ScoreGrades.GetStatus(e.Progress, p, c, m));
                            }
                        }
                        catch (Java.Lang.Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                        catch (Exception ex)
                        {
                            ErrorManager.AddLog(ex);
                        }
                    };


                    // The as-cast gives null when the row's context is not an Activity. The bottom
                    // sheet and the GetString calls below depend on this value.
                    Activity activity = itemView.Context as Activity;
                    // Shared by the details icon, a row tap on a student without homework, and the
                    // score button in the bottom sheet.
                    System.Action actionScore = () =>
                    {
                        // A plain cast, unlike ToInt; a Tag that is not a boxed int throws.
                        var potion = (int)ItemView.Tag;
                        adapter.ScoreDetailsClick.Invoke(sbMaster, adapter.classScoreModel.ListStudentsScore[potion]);
                    };


                    // Shared by the homework icon and the practice button in the bottom sheet. It
                    // first checks HasSessionPractice, so both entry points behave the same way.
                    System.Action actionPractice = () =>
                    {
                        var potion = (int)ItemView.Tag;
                        StudentsClassScoreModel studentsClassScoreModel = adapter.classScoreModel.ListStudentsScore[potion];

                        if (studentsClassScoreModel.HasSessionPractice)
                        {
                            // GetValueOrDefault turns a missing CalendarId or EntryId into 0
                            // instead of throwing, unlike the .Value used in the seek-bar handler.
                            ClassScoreForPracticeModel classScoreForPracticeModel = new ClassScoreForPracticeModel
                            {
                                CalendarId = adapter.classScoreModel.CalendarId.GetValueOrDefault(),
                                EntryId = studentsClassScoreModel.Student.EntryId.GetValueOrDefault(),
                                Practice = adapter.classScoreModel.PreSessionHomeWork,
                                PracticeAudios = adapter.classScoreModel.PreSessionHomeWorkAudios,
                                PracticeFiles = adapter.classScoreModel.PreSessionHomeWorkPictures,
                                StudentFullName = studentsClassScoreModel.Student.FullName
                            };

                            // The model travels as a JSON string extra, so the receiving screen
                            // has to deserialise it into the same shape.
                            string cm = JsonConvert.SerializeObject(classScoreForPracticeModel);

                            Intent practiceActivityIntent = new Intent(itemView.Context, typeof(PracticeActivity));
                            // One key comes from the BaseActivity constant and two are literal
                            // strings; each must match the key the receiving activity reads.
                            practiceActivityIntent.PutExtra(BaseActivity.ACTIVITY_TITLE, adapter.classScoreModel.ClassTitle);
                            practiceActivityIntent.PutExtra("PracticeActivity.SESSION_TITLE", adapter.classScoreModel.SessionTitle);
                            practiceActivityIntent.PutExtra("PracticeActivity.CLASS_SCORE_FOR_PRACTICE_MODEL", cm);
                            itemView.Context.StartActivity(practiceActivityIntent);
                            // Marks the homework as checked as soon as the screen opens, whether
                            // or not the teacher reads it.
                            SetPracticeReaded(studentsClassScoreModel.SessionHomeWorkId);
                        }
                        else
                        {
                            Utils.ToastShow(itemView.Context, Resource.String.TheStudentHasNot, true);
                        }
                    };


                    // The details icon always opens score details, whether or not the student has
                    // homework.
                    ivScoreDetails.Click += (a, e) =>
                    {
                        actionScore();
                    };

                    rlClassScore.Click += (a, e) =>
                    {
                        // This is the same plain int cast as in the two actions, so a Tag that is
                        // not a boxed int throws here too.
                        var potion = (int)ItemView.Tag;
                        StudentsClassScoreModel studentsClassScoreModel = adapter.classScoreModel.ListStudentsScore[potion];

                        // With no homework the row opens score details directly; otherwise a sheet
                        // lets the teacher choose.
                        if (!studentsClassScoreModel.HasSessionPractice)
                        {
                            actionScore();
                        }
                        else
                        {
                            // A new dialog is created on every tap, so no dialog state carries
                            // over between students.
                            MyBottomSheetDialog myBottomSheetDialog = new MyBottomSheetDialog(activity);

                            var buttons = new System.Collections.Generic.List<MyBottomSheetActionButton>
                            {
                                new MyBottomSheetActionButton
                                {
                                    Title = activity.GetString(Resource.String.Practice),
                                    IconResourceID = Resource.Drawable.homework_icon,
                                    Action = () =>
                                    {
                                        actionPractice();
                                        // Returning true is passed back to MyBottomSheetDialog
                                        // from each action.
                                        return true;
                                    }
                                },
                                new MyBottomSheetActionButton
                                {
                                    Title = activity.GetString(Resource.String.ClassScore),
                                    IconResourceID = Resource.Drawable.ic_exam,
                                    Action = () =>
                                    {
                                        actionScore();
                                        return true;
                                    }
                                }
                            };

                            // The sheet is titled with the tapped student's full name.
                            myBottomSheetDialog.Show(adapter.classScoreModel.ListStudentsScore[potion].Student.FullName, buttons);
                        }
                    };

                    // The homework icon goes straight to actionPractice, which shows a toast
                    // instead of opening a screen when no homework exists.
                    ivPractice.Click += (a, e) =>
                    {
                        actionPractice();
                    };
                }
                catch (Java.Lang.Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            }

            private void FragmentPractice_OnFileChecked(long id)
            {
                SetPracticeReaded(id);
            }

            /// <summary>
            /// 410 asks for read access and 411 for write access to external storage; .Result
            /// blocks the calling thread until the permission task ends.
            /// </summary>
            private bool OnRequestPermissionEvent(int request)
            {
                // Expects the row's context to be a BaseActivity whose Parent is a
                // ClassHomeTabActivity. Any other host makes this line throw.
                var activity = ((ClassHomeTabActivity)(ItemView.Context as BaseActivity).Parent);

                if (request == 410)
                    return activity.GetReadExternalStorageAccess().Result;

                else if (request == 411)
                    return activity.GetWriteExternalStorageAccess().Result;

                return false;
            }

            /// <summary>
            /// Sends the check-off request and never awaits it: GetAwaiter without GetResult leaves
            /// failures unobserved and the result unused.
            /// </summary>
            private void SetPracticeReaded(long sessionHomeWorkId)
            {
                // The homework id is placed in the query string, and the request is sent as
                // RequestTypes.GetData.
                var api = $"Api/Teacher/SetPracticeChecked?id={sessionHomeWorkId}";
                HttpClientHelper.RequestWebApiAsync(api, RequestTypes.GetData).GetAwaiter();
            }
        }

        /// <summary>
        /// Runs once per holder rather than once per bind, so the listeners wired in the holder's
        /// constructor are never attached twice.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = inflater.Inflate(Resource.Layout.item_class_score, parent, false);
            ClassScoreViewHolder vh = new ClassScoreViewHolder(this, v);
            return vh;
        }

        /// <summary>
        /// Statuses 0 to 3 mean no score, pass, con and fail; any other value leaves the colours
        /// from the row's earlier bind, because holders are reused.
        /// </summary>
        private void Set_Color(ClassScoreViewHolder viewHolder, int status)
        {
            switch (status)
            {
                case 0:
                    viewHolder.tvScore.SetBackgroundResource(Resource.Drawable.shape_oval_no_score);
                    viewHolder.ivHat.SetBackgroundResource(Resource.Drawable.hat_white_green);
                    viewHolder.ivUser.BorderColor = colorNoScore;
                    viewHolder.line.SetBackgroundColor(colorNoScore);
                    break;
                case 1:
                    viewHolder.tvScore.SetBackgroundResource(Resource.Drawable.shape_oval_green_circle);
                    viewHolder.ivHat.SetBackgroundResource(Resource.Drawable.hat_green);
                    viewHolder.ivUser.BorderColor = colorPassHigh;
                    viewHolder.line.SetBackgroundColor(colorPassHigh);
                    break;
                case 2:
                    viewHolder.tvScore.SetBackgroundResource(Resource.Drawable.shape_oval_orange_circle);
                    viewHolder.ivHat.SetBackgroundResource(Resource.Drawable.hat_yellow);
                    viewHolder.ivUser.BorderColor = colorConHigh;
                    viewHolder.line.SetBackgroundColor(colorConHigh);
                    break;
                case 3:
                    viewHolder.tvScore.SetBackgroundResource(Resource.Drawable.shape_oval_red_circle);
                    viewHolder.ivHat.SetBackgroundResource(Resource.Drawable.hat_red);
                    viewHolder.ivUser.BorderColor = colorFailHigh;
                    viewHolder.line.SetBackgroundColor(colorFailHigh);
                    break;
            }
        }

        /// <summary>
        /// Pairs the row's student EntryId with the raw seek-bar arguments, so subscribers can read
        /// Progress and FromUser from BaseEvent.
        /// </summary>
        public class MasterSeekBarProgressChangedEvent
        {
            public Android.Widget.SeekBar.ProgressChangedEventArgs BaseEvent { get; set; }
            public long EntryId { get; set; }
        }

        /// <summary>
        /// Static, so one flag covers all instances; it is safe only because binding runs on the UI
        /// thread and is synchronous.
        /// </summary>
        private static bool canChange = true;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // The as-cast gives null for any other holder type, and the next member access
                // then throws and is logged.
                var viewHolder = holder as ClassScoreViewHolder;
                // The Tag is set first, so the handlers still see this row's position even if a
                // later step in the bind throws.
                viewHolder.ItemView.Tag = position;

                StudentsClassScoreModel studentsClassScoreModel = classScoreModel.ListStudentsScore[position];

                viewHolder.tvTitle.Text = studentsClassScoreModel.Student.FullName;
                // Casting to decimal is needed for ToInt; a score that cannot convert shows as -1.
                viewHolder.tvScore.Text = ((decimal)studentsClassScoreModel.Score).ToInt(-1).ToString();


                // Without the flag, setting Progress would run the handler, mark the score as
                // existing and raise MasterSeekBarProgressChanged for a plain bind.
                canChange = false;
                // The (int) cast drops any fraction, so a Score of 7.8 sets progress 7. A SeekBar
                // also clamps Progress to its own range.
                viewHolder.sbMaster.Progress = (int)studentsClassScoreModel.Score;
                canChange = true;

                Utils.SetUserPicture(viewHolder.ivUser, studentsClassScoreModel.Student);


                // Stays null, so the status is 0 (no score), unless a score exists and at least
                // one skill is selected.
                decimal? score = null;

                if (studentsClassScoreModel.ExistsClassScore)
                {
                    // ListSkillScore must not be null: Any on null throws, and the rest of the
                    // bind is skipped after the error is logged.
                    if (studentsClassScoreModel.ListSkillScore.Any(x => x.IsSelected))
                    {
                        score = studentsClassScoreModel.Score;
                    }
                }

                // The colours are set on every bind, so a reused holder never keeps the band of
                // the student it showed before.
                Set_Color(viewHolder, ScoreGrades.GetStatus(score, classScoreModel.PassScore, classScoreModel.ConScore, classScoreModel.MaxScore));

                // An absent student's row gets the red bottom-corner background, and a present
                // student's row gets the plain white one.
                if (studentsClassScoreModel.Presence)
                {
                    viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.shape_2dp_white);
                }
                else
                {
                    viewHolder.ItemView.SetBackgroundResource(Resource.Drawable.shape_circle_bottom_corner_1dp_red_low);
                }

                viewHolder.sbMaster.Tag = 1;
                // The icon only shows whether homework exists. Tapping it still goes through
                // actionPractice, which checks the same flag again.
                if (studentsClassScoreModel.HasSessionPractice)
                {
                    viewHolder.ivPractice.SetImageResource(Resource.Drawable.homework_icon);
                }
                else
                {
                    viewHolder.ivPractice.SetImageResource(Resource.Drawable.ic_homework2);
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }

        /// <summary>
        /// The handlers index into this same list through the Tag, so it must not shrink unless
        /// RecyclerView is notified of the change.
        /// </summary>
        public override int ItemCount => classScoreModel.ListStudentsScore.Count;
    }
}
