/*
 * Shows online class sessions from a TodayEduCalendarModel, one card per entry of Model.List, and
 * lets the teacher start or stop a session, open the roll call tab and reach the session's
 * recordings. Each bind stores the row's position in the item view's Tag, and the click handlers
 * read that Tag back to find the entry in the shared Model.List. Starting calls the server, opens
 * OnlineTrainingActivity and sets the entry's IsStarted flag. It also installs a finish callback
 * that clears the flag again, and both refreshes go through a main-looper Handler. Stopping calls
 * the server and, on success, raises OnSessionStopped so the host can react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.SweetAlerts;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    public class TodayOnlineClassAdapter : RecyclerView.Adapter
    {
        #region EventHandler

        /// <summary>
        /// Films_Click raises OnUrlClick with this delegate type, passing the row's Urls when there
        /// is at least one.
        /// </summary>
        public delegate void OnClickUrl(List<string> urls);

        public delegate void BtnFileClickHandler(EducationalCalendarForOnlineTrainingModel model);

        public event OnClickUrl OnUrlClick;
        /// <summary>
        /// Raised after the server confirms a stop, before the success alert is shown; the adapter
        /// changes no entry itself on stop.
        /// </summary>
        public event Action OnSessionStopped;

        /// <summary>
        /// RlFile_Click raises OnBtnFileClick with the entry found from the Tag position.
        /// </summary>
        public event BtnFileClickHandler OnBtnFileClick;
        #endregion

        /// <summary>
        /// Shared with the holders, which index Model.List by the Tag position and change entries'
        /// IsStarted, HasBBB and HasAdobe flags in place.
        /// </summary>
        public TodayEduCalendarModel Model;
        public Context context;
        LayoutInflater inflater;
        int layoutId;
        /// <summary>
        /// Not used for display; it is copied unchanged into the parameters passed to
        /// OnlineTrainingActivity.
        /// </summary>
        public bool? HtmlForce { get; set; }
        /// <summary>
        /// Read once from PreferencesManager.ServerDate at construction. It is used in the session
        /// title and passed as CLASS_END_DATE, and it stays the same for the life of this adapter.
        /// </summary>
        string currentDate;
        /// <summary>
        /// Chooses how Open_Activity navigates: true switches a tab on the parent
        /// ClassHomeTabActivity, false starts a new ClassHomeTabActivity.
        /// </summary>
        public bool ClassHomeTabActivityIsOpen;
        /// <summary>
        /// Bound to the main looper, so refreshes posted from StartOnlineTraining and from
        /// OnlineTrainingActivity.FinishAction run on the UI thread whichever thread posts them.
        /// </summary>
        Handler handler;
        public TodayOnlineClassAdapter(Context context, TodayEduCalendarModel model, int layoutId, bool ClassHomeTabActivityIsOpen)
        {
            Model = model;
            this.context = context;
            inflater = LayoutInflater.From(this.context);
            this.layoutId = layoutId;
            this.ClassHomeTabActivityIsOpen = ClassHomeTabActivityIsOpen;

            currentDate = PreferencesManager.ServerDate;
            handler = new Handler(Looper.MainLooper);
        }
        public override int ItemCount => Model.List.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = inflater.Inflate(layoutId, parent, false);
            var vh = new TodayOnlineClassViewHolder(this, view);
            return vh;
        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var item = Model.List[position];
                var view = holder as TodayOnlineClassViewHolder;

                // Holders are recycled, so the position is rewritten on every bind. The click
                // handlers cast this Tag back to int to find their entry.
                view.ItemView.Tag = position;
                view.tvId.Text = item.ClassId.ToString();
                view.tvTitle.Text = item.ClassTitle;
                // The text is the start time, the Until string and the end time, each passed
                // through ToPersianNumberIfNeed. For example, StartTime 08:00 and EndTime 09:30
                // give those two times joined by Until.
                view.tvTime.Text = (item.StartTime).ToPersianNumberIfNeed() + " " + context.GetString(Resource.String.Until) + " " + (item.EndTime).ToPersianNumberIfNeed();
                view.tv_OnlineCount.Text = item.OnlineStudentsCount.ToString().ToPersianNumberIfNeed();
                view.tv_StudentCount.Text = item.AllStudentsCount.ToString().ToPersianNumberIfNeed();

                // IsStarted is checked before IsFinished, so an entry flagged both is shown as
                // started. Its start control is relabelled with the PausedSessionActivity string,
                // the stop control is shown and ll_btn is hidden.
                if (item.IsStarted)
                {
                    view.cv_color.SetCardBackgroundColor(Color.ParseColor("#00A822"));
                    view.iv_Start.SetColorFilter(Color.ParseColor("#ffc000"));
                    view.tv_Start.Text = context.GetString(Resource.String.PausedSessionActivity);
                    view.ll_Start.Visibility = ViewStates.Visible;
                    view.ll_Stop.Visibility = ViewStates.Visible;
                    view.ll_btn.Visibility = ViewStates.Gone;
                    view.llStartStop.Visibility = ViewStates.Visible;
                }
                else if (item.IsFinished)
                {
                    // Finished sessions get a gray card, hide the whole start/stop block and show
                    // ll_btn instead.
                    view.cv_color.SetCardBackgroundColor(Color.Gray);
                    view.llStartStop.Visibility = ViewStates.Gone;
                    view.ll_btn.Visibility = ViewStates.Visible;
                }
                else
                {
                    view.cv_color.SetCardBackgroundColor(Color.ParseColor("#00ACEA"));
                    view.tv_Start.Text = context.GetString(Resource.String.StartSessionActivity);
                    view.iv_Start.SetColorFilter(Color.ParseColor("#029E21"));
                    view.ll_btn.Visibility = ViewStates.Gone;
                    // For a session not yet started, the start control is offered only when HasBBB
                    // or HasAdobe is set. The stop control stays hidden because there is nothing
                    // running to stop.
                    if ((item.HasBBB || item.HasAdobe))
                    {
                        view.llStartStop.Visibility = ViewStates.Visible;
                        view.ll_Start.Visibility = ViewStates.Visible;
                        view.ll_Stop.Visibility = ViewStates.Gone;

                    }
                    else
                    {
                        view.llStartStop.Visibility = ViewStates.Gone;
                        view.ll_Start.Visibility = ViewStates.Gone;
                        view.ll_Stop.Visibility = ViewStates.Gone;
                    }
                }
            }
            catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
            catch (Exception ex) { ErrorManager.AddLog(ex); }
        }
        /// <summary>
        /// Looks up the card's views once and wires their click handlers. Each handler finds its
        /// entry through ItemView.Tag at click time rather than at construction, because the holder
        /// is rebound to other positions.
        /// </summary>
        public class TodayOnlineClassViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvTitle, tvTime, tvType, tvId, tv_Start, tv_Stop;
            internal TextView tv_OnlineCount, tv_StudentCount;
            internal ImageView iv_Start, iv_Stop;
            internal LinearLayout ll_Stop, ll_Start, ll_btn, llStartStop;
            internal CardView cv_color, Rollcal, Status;
            internal LinearLayout Films;

            TodayOnlineClassAdapter Adapter;
            public TodayOnlineClassViewHolder(TodayOnlineClassAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    var State = adapter.ClassHomeTabActivityIsOpen;

                    tvTitle = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                    tvTime = itemView.FindViewById<TextView>(Resource.Id.tvTime);
                    tvType = itemView.FindViewById<TextView>(Resource.Id.tvType);
                    tvId = itemView.FindViewById<TextView>(Resource.Id.tvId);
                    tv_Start = itemView.FindViewById<TextView>(Resource.Id.tv_Start);
                    tv_Stop = itemView.FindViewById<TextView>(Resource.Id.tv_Stop);
                    tv_OnlineCount = itemView.FindViewById<TextView>(Resource.Id.tv_OnlineCount);
                    tv_StudentCount = itemView.FindViewById<TextView>(Resource.Id.tv_StudentCount);
                    iv_Stop = itemView.FindViewById<ImageView>(Resource.Id.iv_Stop);
                    iv_Stop.Click += Iv_Stop_Click;
                    iv_Start = itemView.FindViewById<ImageView>(Resource.Id.iv_Start);
                    iv_Start.Click += Iv_Start_Click;
                    ll_btn = itemView.FindViewById<LinearLayout>(Resource.Id.ll_btn);
                    llStartStop = itemView.FindViewById<LinearLayout>(Resource.Id.llStartStop);
                    ll_Stop = itemView.FindViewById<LinearLayout>(Resource.Id.ll_Stop);
                    ll_Start = itemView.FindViewById<LinearLayout>(Resource.Id.ll_Start);
                    cv_color = itemView.FindViewById<CardView>(Resource.Id.cv_color);
                    Rollcal = itemView.FindViewById<CardView>(Resource.Id.Rollcal);
                    Films = itemView.FindViewById<LinearLayout>(Resource.Id.Films);
                    Status = itemView.FindViewById<CardView>(Resource.Id.Status);
                    Adapter = adapter;

                    itemView.Click += ItemView_Click;
                    Rollcal.Click += BtnRollcall_Click;
                    Films.Click += Films_Click;
                }
                catch (Java.Lang.Exception e) { ErrorManager.AddLog(e); }
                catch (Exception ex) { ErrorManager.AddLog(ex); }
            }

            /// <summary>
            /// The stop request is sent only when the tapped entry is currently marked started;
            /// otherwise the tap does nothing.
            /// </summary>
            private void Iv_Stop_Click(object sender, EventArgs e)
            {
                var p = (int)ItemView.Tag;
                EducationalCalendarForOnlineTrainingModel model = Adapter.Model.List[p];
                if (model.IsStarted)
                {
                    try
                    {
                        StopOnlineTraining(model.CalendarId);
                    }
                    catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                    catch (Exception ex) { ErrorManager.AddLog(ex); }
                }
            }

            private void Iv_Start_Click(object sender, EventArgs e)
            {
                var p = (int)ItemView.Tag;
                EducationalCalendarForOnlineTrainingModel model = Adapter.Model.List[p];
                try
                {
                    Action a = () => {
                         
                        // When both flags are set, the teacher picks one server in
                        // DialogFrag_OnlineClass. Choosing type 2 clears HasBBB, so
                        // StartOnlineTraining sends type 2; any other choice clears HasAdobe, so
                        // it sends type 1. The cleared flag stays cleared on the shared entry, so
                        // a later start tap on the same row skips the dialog.
                        if (model.HasBBB && model.HasAdobe)
                        {
                            AndroidX.AppCompat.App.AppCompatActivity activity = this.ItemView.Context as AndroidX.AppCompat.App.AppCompatActivity;
                            AndroidX.Fragment.App.FragmentTransaction ft = activity.SupportFragmentManager.BeginTransaction();
                            DialogFrag_OnlineClass fragment = DialogFrag_OnlineClass.Instance(model.HasBBB, model.HasAdobe);
                            fragment.Show(ft, "DialogFrag_OnlineClass");
                            fragment.OnStart += ((type) =>
                            {
                                fragment.Dismiss();
                                if (type == 2)
                                    model.HasBBB = false;
                                else
                                    model.HasAdobe = false;
                                StartOnlineTraining(model);
                                return;
                            });
                        }
                        else
                        {
                            StartOnlineTraining(model);
                        }
                    };
                    // Below API level 21 the start action is not run directly. It is handed as the
                    // callback of an error-style alert that shows the lower-version message.
                    if ((int)Build.VERSION.SdkInt < 21)
                    {
                        var msg = ItemView.Context.GetString(Resource.String.Number_of_Androide_of_Lower_Version_Message);
                        var title = ItemView.Context.GetString(Resource.String.Message);

                        Utils.ShowAlert(ItemView.Context, msg, title, InteractiveAlertStyle.Error, a);
                    }
                    else
                    {
                        a();
                    }
                }
                catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                catch (Exception ex) { ErrorManager.AddLog(ex); }
            }

            private void Films_Click(object sender, EventArgs e)
            {
                var context = this.ItemView.Context as Activity;

                // Any recording opens the recordings dialog; with none, the no-file alert shows.
                // The row's position is the item view's Tag, set on bind.
                if (Adapter.Model.List[(ItemView.Tag).ToInt(-1)].Urls.Count() > 0)
                    Adapter.OnUrlClick?.Invoke(Adapter.Model.List[(ItemView.Tag).ToInt(-1)].Urls);
                else
                {
                    Utils.ShowAlert(ItemView.Context, "", context.GetString(Resource.String.ThereIsNoFile_Message), InteractiveAlertStyle.Error, null);
                }
            }

            /// <summary>
            /// Builds a session title from the weekday of currentDate, the date itself, the Hour
            /// string and the first five characters of StartTime; for example "08:30:00" gives
            /// "08:30". It then either steers the already open ClassHomeTabActivity or starts a new
            /// one carrying the session's ids. A StartTime shorter than five characters makes
            /// Substring throw, and the catch logs it.
            /// </summary>
            void Open_Activity(EducationalCalendarForOnlineTrainingModel model, ClassHomeTabActivity.Tabs tab, bool classHomeTabActivityIsOpen)
            {
                try
                {
                    var activity = this.ItemView.Context as Activity;

                    // currentDate is passed through ToMiladi, ToShamsi_Day_Of_Week and To_Week_Day
                    // to get the string resource id of the weekday name.
                    var sessionTitle = activity.GetString(Adapter.currentDate.ToMiladi().ToShamsi_Day_Of_Week().To_Week_Day());
                    sessionTitle = sessionTitle + " " + Adapter.currentDate + " " + activity.GetString(Resource.String.Hour) + ":" + model.StartTime.Substring(0, 5);
                    if (classHomeTabActivityIsOpen)
                    {
                        // The hosting activity's Parent is cast to ClassHomeTabActivity. Any other
                        // parent type throws InvalidCastException, which the catch logs without
                        // navigating.
                        var ct = (ClassHomeTabActivity)activity.Parent;
                        ct.ec_id = model.CalendarId;
                        ct.sessionTitle = sessionTitle;
                        ct.GoToTabIndex(tab);
                    }
                    else
                    {
                        var intent = new Intent(activity, typeof(ClassHomeTabActivity));
                        intent.PutExtra(ClassHomeTabActivity.CURRENT_TAB, (int)tab);
                        intent.PutExtra(ClassHomeTabActivity.EC_ID, model.CalendarId);
                        intent.PutExtra(ClassHomeTabActivity.CLASS_ID, model.ClassId);
                        intent.PutExtra(ClassHomeTabActivity.CLASS_END_DATE, Adapter.currentDate);
                        intent.PutExtra(ClassHomeTabActivity.CLASS_TITLE, model.ClassTitle);
                        intent.PutExtra(ClassHomeTabActivity.SESSION_TITLE, sessionTitle);
                        // Started for a result with REQUEST_CODE_OPEN_ClassHomeTabActivity, so the
                        // launching activity receives the outcome in its OnActivityResult.
                        activity.StartActivityForResult(intent, ClassHomeTabActivity.REQUEST_CODE_OPEN_ClassHomeTabActivity);
                    }
                }
                catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                catch (Exception ex) { ErrorManager.AddLog(ex); }
            }
            /// <summary>
            /// type is 1 when HasBBB is set and 2 otherwise, and the same value goes into the
            /// request URL and into OnlineTrainingServerType. The method is async void, so the
            /// callers' try blocks cover only the code that runs before the first await.
            /// </summary>
            async void StartOnlineTraining(EducationalCalendarForOnlineTrainingModel calendarModel )
            {
                int type = calendarModel.HasBBB ? 1 : 2;

                var url = $"Api/Teacher/NewStartOnlineTraining?calendarId={calendarModel.CalendarId}&type={type}";
                var progress = Utils.Alert.ProgressDialog(ItemView.Context);
                var result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.GetData);
                // The progress dialog is disposed as soon as the request returns, before either
                // result is checked.
                progress?.Dispose();

                // There are two failure levels: a failed request (result.Success false) and a
                // failure reported by the server inside the JSON (model.Success false). Each shows
                // its message and leaves IsStarted unchanged.
                if (!result.Success)
                {
                    Utils.ShowAlert(ItemView.Context, result.Message, InteractiveAlertStyle.Error, null);
                    return;
                }

                var model = JsonConvert.DeserializeObject<OnlineTrainingStartModel>(result.Content);

                if (!model.Success)
                {
                    Utils.ShowAlert(ItemView.Context, model.Message, InteractiveAlertStyle.Error, null);
                    return;
                }

                var intent = new Intent(ItemView.Context, typeof(OnlineTrainingActivity));

                // FinishAction is a static slot on OnlineTrainingActivity, so each start replaces
                // the previous callback. When it is invoked, it clears IsStarted on the entry with
                // the same CalendarId and posts a refresh. SingleOrDefault throws if two entries
                // share that CalendarId, and the empty catches swallow that error as well as any
                // refresh error.
                OnlineTrainingActivity.FinishAction = new Action(() =>
                {
                    try
                    {
                        var _session = Adapter.Model.List.SingleOrDefault(x => x.CalendarId == calendarModel.CalendarId);
                        if (_session != null)
                        {
                            _session.IsStarted = false;
                            Adapter.handler.Post(() =>
                            {
                                try
                                {
                                    Adapter.NotifyDataSetChanged();
                                }
                                catch
                                {
                                   
                                }
                            });
                        }
                    }
                    catch
                    {

                    }
                });
                // Everything OnlineTrainingActivity needs travels as one JSON string extra under
                // the fully qualified URL key. The server response supplies Url, the browser and
                // market lists and the install and update texts.
                var p = new OnlineTrainingParameterModel
                {
                    CalendarID = calendarModel.CalendarId, OnlineTrainingServerType = (byte)type, Url = model.Url,
                    HtmlForce = Adapter.HtmlForce, Browsers = model.Browsers, Markets = model.Markets,
                    DefaultBrowserText = model.DefaultBrowserText, NeedInstallText = model.NeedInstallText,
                    NeedUpdateText = model.NeedUpdateText
                };
                intent.PutExtra("BRIMEVEL.AndroidApp.Teacher.Screens.OnlineTrainingActivity.URL", JsonConvert.SerializeObject(p));
                 

                ItemView.Context.StartActivity(intent);

                // The entry is marked started only after the activity has been launched. The
                // posted refresh then rebinds the card into its started layout.
                try
                {
                    var _session = Adapter.Model.List.SingleOrDefault(x => x.CalendarId == calendarModel.CalendarId);
                    if (_session != null)
                    {
                        _session.IsStarted = true;
                        Adapter.handler.Post(() =>
                        {
                            Adapter.NotifyDataSetChanged();
                        });
                    }
                }
                catch
                {

                }
            }

            /// <summary>
            /// Changes no local entry itself. On a true Result it raises OnSessionStopped and then
            /// shows the server's message as a success alert; a false Result shows the same message
            /// as an error.
            /// </summary>
            async void StopOnlineTraining(long CalendarId)
            {
                var url = $"Api/Teacher/StopOnlineTraining?CalendarId={CalendarId}";
                var progress = Utils.Alert.ProgressDialog(ItemView.Context);
                var result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.GetData);
                progress?.Dispose();

                if (!result.Success)
                {
                    Utils.ShowAlert(ItemView.Context, result.Message, InteractiveAlertStyle.Error, null);
                    return;
                }

                var model = JsonConvert.DeserializeObject<DataBaseResult>(result.Content);
                if (model.Result)
                {
                    Adapter.OnSessionStopped.Invoke();
                    Utils.ShowAlert(ItemView.Context, model.Message, InteractiveAlertStyle.Success, null);
                }
                else
                    Utils.ShowAlert(ItemView.Context, model.Message, InteractiveAlertStyle.Error, null);
            }

            /// <summary>
            /// Opens the Rollcall tab for the tapped entry through Open_Activity, using the
            /// adapter's ClassHomeTabActivityIsOpen to pick the navigation path.
            /// </summary>
            private void BtnRollcall_Click(object sender, EventArgs e)
            {
                try
                {
                    var p = (int)ItemView.Tag;
                    EducationalCalendarForOnlineTrainingModel model = Adapter.Model.List[p];
                    Open_Activity(model, ClassHomeTabActivity.Tabs.Rollcall, Adapter.ClassHomeTabActivityIsOpen);
                }
                catch (Java.Lang.Exception ex) { ErrorManager.AddLog(ex); }
                catch (Exception ex) { ErrorManager.AddLog(ex); }
            }

            private void ItemView_Click(object sender, EventArgs e)
            {

            }

            private void RlFile_Click(object sender, EventArgs e)
            {
                var p = (int)ItemView.Tag;
                EducationalCalendarForOnlineTrainingModel model = Adapter.Model.List[p];
                Adapter.OnBtnFileClick?.Invoke(model);
            }
        }
    }
}
