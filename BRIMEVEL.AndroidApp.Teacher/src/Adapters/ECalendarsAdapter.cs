/*
 * Binds the sessions in an EducationalCalendarHomeModel into RecyclerView rows and routes taps on
 * a row to ClassHomeTabActivity. OnBindViewHolder writes the row's position into ItemView.Tag.
 * Each view holder wires its click handlers once and reads that tag on each click to find the
 * current model in Model.Calendars, so holders can be reused for any position. Tapping a past
 * session or its roll-call or score button either switches the tab of an already open
 * ClassHomeTabActivity or starts a new one with the session in the intent extras. The file button
 * is passed out through the OnBtnFileClick event, and the video button opens one link directly or
 * a dialog listing several.
 */
using System;
using System.Linq;
using Android.OS;
using AndroidX.CardView.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using BRIMEVEL.AndroidApp.Teacher.Fragments;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using Exception = System.Exception;

namespace BRIMEVEL.AndroidApp.Teacher.Adapters
{
    /// <summary>
    /// The row layout comes from layoutId, so different screens can use their own layouts as long
    /// as those layouts contain every view id that the view holder looks up.
    /// </summary>
    public class ECalendarsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Public so that the view holders, and code outside the adapter, read the same Calendars
        /// list that ItemCount and the bindings use.
        /// </summary>
        public EducationalCalendarHomeModel Model;
        public Context context;
        private LayoutInflater inflater;
        private int layoutId;
        /// <summary>
        /// Decides in Open_Activity whether to switch tabs on the hosting ClassHomeTabActivity or
        /// to start a new one.
        /// </summary>
        public bool ClassHomeTabActivityIsOpen;
        private Handler handler;
        private string currentDate = PreferencesManager.ServerDate;
        private bool ShowDate;

        /// <summary>
        /// Raised with the tapped row's session when its file button is clicked. With no
        /// subscribers the click does nothing.
        /// </summary>
        public delegate void BtnFileClickHandler(EducationalCalendarModel model);

        public event BtnFileClickHandler OnBtnFileClick;

        public ECalendarsAdapter(Context context, EducationalCalendarHomeModel model, int layoutId,
            bool ClassHomeTabActivityIsOpen, bool showDate)
        {
            Model = model;
            this.context = context;
            inflater = LayoutInflater.From(this.context);
            this.layoutId = layoutId;
            this.ClassHomeTabActivityIsOpen = ClassHomeTabActivityIsOpen;
            handler = new Handler(Looper.MainLooper);
            ShowDate = showDate;
        }

        /// <summary>
        /// The row count follows Model.Calendars directly, so the caller must notify the adapter
        /// after changing that list.
        /// </summary>
        public override int ItemCount => Model.Calendars.Count;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = inflater.Inflate(layoutId, parent, false);
            var viewHolder = new EducationalCalendarsViewHolder(this, itemView);
            return viewHolder;
        }

        /// <summary>
        /// Every step sits inside one try block, so an exception while binding is logged and the
        /// rest of that row keeps its previous values.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var model = Model.Calendars[position];

                var viewHolder = holder as EducationalCalendarsViewHolder;

                // Click handlers read this tag back as an int to find the model. It must be set on
                // every bind, or a reused holder would act on its previous position.
                viewHolder.ItemView.Tag = position;
                viewHolder.tvId.Text = model.SessionNumber;
                viewHolder.tvTitle.Text = model.ClassTitle;
                // The end time comes first, then the hayphen string, then the start time, with two
                // spaces on each side of the hyphen.
                viewHolder.tvTime.Text = model.EndTime.ToPersianNumberIfNeed() + "  " + context.GetString(Resource.String.hayphen) + "  " +
                                         model.StartTime.ToPersianNumberIfNeed();
                // The date view is only ever switched to visible here. Its text is set whether or
                // not it is shown.
                if (ShowDate)
                    viewHolder.tvDate.Visibility = ViewStates.Visible;
                viewHolder.tvDate.Text =model.PersianDateString;
                viewHolder.tvPlace.Text = model.PlaceTitle.ToPersianNumberIfNeed();
                viewHolder.tvType.Text = model.SessionType;

                // The paper-clip icon is blue when the session has at least one file and gray when
                // it has none.
                if (model.EC_Files.Any())
                {
                    viewHolder.ivFile.SetImageResource(Resource.Drawable.ic_attach_file_blue_24dp);
                }
                else
                {
                    viewHolder.ivFile.SetImageResource(Resource.Drawable.ic_attach_file_gray_24dp);
                }

                model.IsBigBlueButton = true;

                // Past sessions show the roll-call and score buttons, and their card color
                // reflects progress. Red means no roll call yet, orange means a roll call but no
                // class score, and the fixed color means both are done. For example, HasRollcall
                // true with HasClassScore false gives orange.
                if (model.IsOld)
                {
                    viewHolder.Rollcal.Visibility = ViewStates.Visible;
                    viewHolder.Score.Visibility = ViewStates.Visible;

                    if (!model.HasRollcall)
                    {
                        viewHolder.cv_color.SetCardBackgroundColor(Color.Red);
                    }
                    else if (!model.HasClassScore)
                    {
                        viewHolder.cv_color.SetCardBackgroundColor(Color.Orange);
                    }
                    else
                    {
                        viewHolder.cv_color.SetCardBackgroundColor(Color.ParseColor("#00A822"));
                    }
                }
                else
                {
                    // Sessions that are not past get one fixed card color, and their roll-call and
                    // score buttons are removed from the layout.
                    viewHolder.cv_color.SetCardBackgroundColor(Color.ParseColor("#12A0CE"));

                    viewHolder.Rollcal.Visibility = ViewStates.Gone;
                    viewHolder.Score.Visibility = ViewStates.Gone;
                }

                // Only a null Urls hides the video card. An empty list keeps it visible, and
                // LlVideo_Click then returns without doing anything.
                if (model.Urls == null)
                    viewHolder.cv_Video.Visibility = ViewStates.Gone;
                else
                    viewHolder.cv_Video.Visibility = ViewStates.Visible;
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
        /// Holds the views of one row. Click handlers are attached once in the constructor and look
        /// up the model at click time through ItemView.Tag, not from a captured model.
        /// </summary>
        public class EducationalCalendarsViewHolder : RecyclerView.ViewHolder
        {
            internal TextView tvTitle;
            internal TextView tvPlace;
            internal TextView tvTime;
            internal TextView tvDate;
            internal TextView tvType;
            internal TextView tvId;
            internal LinearLayout btnRollcall;
            internal LinearLayout btnScore;
            internal LinearLayout llFile;
            internal LinearLayout llVideo;
            internal ImageView ivFile;
            internal CardView cv_color, Rollcal, Score, cv_Video;
            ECalendarsAdapter Adapter;

            /// <summary>
            /// If a lookup or subscription throws, the error is logged and later fields and
            /// handlers stay unset for this holder.
            /// </summary>
            public EducationalCalendarsViewHolder(ECalendarsAdapter adapter, View itemView) : base(itemView)
            {
                try
                {
                    tvTitle = itemView.FindViewById<TextView>(Resource.Id.tv_title);
                    tvPlace = itemView.FindViewById<TextView>(Resource.Id.tv_place);
                    tvTime = itemView.FindViewById<TextView>(Resource.Id.tv_time);
                    tvDate = itemView.FindViewById<TextView>(Resource.Id.tv_date);
                    tvType = itemView.FindViewById<TextView>(Resource.Id.tv_type);
                    tvId = itemView.FindViewById<TextView>(Resource.Id.tv_id);
                    btnRollcall = itemView.FindViewById<LinearLayout>(Resource.Id.ll_Rollcal);
                    btnScore = itemView.FindViewById<LinearLayout>(Resource.Id.ll_Score);
                    llFile = itemView.FindViewById<LinearLayout>(Resource.Id.ll_File);
                    ivFile = itemView.FindViewById<ImageView>(Resource.Id.iv_File);
                    cv_color = itemView.FindViewById<CardView>(Resource.Id.cv_color);
                    Rollcal = itemView.FindViewById<CardView>(Resource.Id.cv_rollcal);
                    Score = itemView.FindViewById<CardView>(Resource.Id.cv_Score);
                    cv_Video = itemView.FindViewById<CardView>(Resource.Id.cv_video);
                    llVideo = itemView.FindViewById<LinearLayout>(Resource.Id.ll_Video);
                    llVideo.Click += LlVideo_Click;
                    Adapter = adapter;

                    itemView.Click += ItemView_Click;
                    btnScore.Click += BtnScore_Click;
                    btnRollcall.Click += BtnRollcall_Click;
                    llFile.Click += RlFile_Click;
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
            /// Builds a session title such as weekday, date, the clock string and HH:mm. The first
            /// five characters of StartTime give the time, so "08:30:00" becomes "08:30". A
            /// StartTime shorter than five characters throws, and the error is logged.
            /// </summary>
            void Open_Activity(EducationalCalendarModel model, ClassHomeTabActivity.Tabs tab,
                bool classHomeTabActivityIsOpen)
            {
                try
                {
                    var Activity = ItemView.Context as Android.App.Activity;

                    // Converts PersianDate to the Gregorian calendar and back to a weekday, ending
                    // with a string resource id that GetString resolves.
                    var persianDate =
                        model.PersianDate.ToMiladi()
                            .ToShamsi_Day_Of_Week()
                            .To_Week_Day();
                    var dayOfWeek = Activity.GetString(persianDate);
                    var careerTitle = $"{dayOfWeek} {model.PersianDate} {Activity.GetString(Resource.String.clock)}:{model.StartTime.Substring(0, 5)}";

                    // When the tab activity is already open, this row's activity is a child of it.
                    // The parent's session id and title are replaced, and then it moves to the
                    // requested tab, with no new activity started.
                    if (classHomeTabActivityIsOpen)
                    {
                        var parent = (ClassHomeTabActivity)Activity.Parent;
                        parent.ec_id = model.EducationalCalendarId;
                        parent.sessionTitle = careerTitle;
                       
                        parent.GoToTabIndex(tab);
                    }
                    else
                    {
                        // Otherwise a new ClassHomeTabActivity starts for result, carrying the
                        // tab, session, class and title in extras. The tab is sent as its
                        // GetHashCode value.
                        var intent = new Intent(Activity, typeof(ClassHomeTabActivity));
                        intent.PutExtra(ClassHomeTabActivity.CURRENT_TAB, tab.GetHashCode());
                        intent.PutExtra(ClassHomeTabActivity.EC_ID, model.EducationalCalendarId);
                        intent.PutExtra(ClassHomeTabActivity.CLASS_ID, model.ClassId);
                        intent.PutExtra(ClassHomeTabActivity.CLASS_END_DATE, model.ClassEndDate);
                        intent.PutExtra(ClassHomeTabActivity.CLASS_TITLE, model.ClassTitle);
                        intent.PutExtra(ClassHomeTabActivity.SESSION_TITLE, careerTitle);

                        Activity.StartActivityForResult(intent,
                            ClassHomeTabActivity.REQUEST_CODE_OPEN_ClassHomeTabActivity);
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
            /// Only System.Exception is caught here, which in Xamarin also covers Java exceptions.
            /// </summary>
            private void LlVideo_Click(object sender, EventArgs e)
            {
                try
                {
                    var tag = (int)ItemView.Tag;

                    var model = Adapter.Model.Calendars[tag];
                    // No links means nothing to open.
                    if (model.Urls == null || model.Urls.Count == 0)
                        return;
                    // A single link opens straight away. Two or more open DialogFrag_RecordedFilm
                    // so the user can choose one.
                    if (model.Urls.Count == 1)
                    {
                        Utils.OpenUrl(ItemView.Context, model.Urls[0]);
                    }
                    else if (model.Urls.Count > 1)
                    {
                        // Assumes the context is an AppCompatActivity. Otherwise the null
                        // reference that follows is caught and logged.
                        var activity = ItemView.Context as AppCompatActivity;
                        var trans = activity.SupportFragmentManager.BeginTransaction();

                        var recordedFilmDialog = DialogFrag_RecordedFilm.Instance(model.Urls);
                        recordedFilmDialog.Show(trans, "DialogFrag_RecordedFilm");
                    }
                }
                catch (Exception ex)
                {
                    ErrorManager.AddLog(ex);
                }
            }

            private void BtnScore_Click(object sender, EventArgs e)
            {
                try
                {
                    // A fully transparent button is treated as hidden, so taps on it are ignored.
                    if (btnScore.Alpha == 0f)
                        return;
                    var tag = (int)ItemView.Tag;

                    var model = Adapter.Model.Calendars[tag];
                    Open_Activity(model, ClassHomeTabActivity.Tabs.ClassScore, Adapter.ClassHomeTabActivityIsOpen);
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
            /// Works like BtnScore_Click, but opens the roll-call tab.
            /// </summary>
            private void BtnRollcall_Click(object sender, EventArgs e)
            {
                try
                {
                    // Ignores taps while the roll-call button's alpha is 0.
                    if (btnRollcall.Alpha == 0f)
                        return;
                    var tag = (int)ItemView.Tag;

                    var model = Adapter.Model.Calendars[tag];
                    Open_Activity(model, ClassHomeTabActivity.Tabs.Rollcall, Adapter.ClassHomeTabActivityIsOpen);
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
            /// IsFirstFuture is checked before IsOld, so only that upcoming session shows an alert.
            /// Past sessions open a tab, and all other sessions ignore the tap.
            /// </summary>
            private void ItemView_Click(object sender, EventArgs e)
            {
                try
                {
                    var tag = (int)ItemView.Tag;

                    var model = Adapter.Model.Calendars[tag];

                    if (model.IsFirstFuture)
                    {
                        // Uses the noBox string when there is no practice text. Otherwise the
                        // alert text is a fixed prefix followed by the practice.
                        var tekalif = string.IsNullOrEmpty(model.Practice)
                            ? ItemView.Context.GetString(Resource.String.noBox)
                            : "تکلیف جلسه : " + model.Practice;

                        Utils.Alert.ShowAlert(ItemView.Context,$"{model.PersianDateString}", tekalif,
                             Android.SweetAlerts.InteractiveAlertStyle.Warning,
                            new Android.SweetAlerts.InteractiveActionButton
                            {
                                Title = ItemView.Context.GetString(Resource.String.cancel),
                            }, null, null);
                    }
                    else if (model.IsOld)
                    {
                        // A past session without a roll call opens the roll-call tab. Once the
                        // roll call exists, the tap goes to the score tab.
                        ClassHomeTabActivity.Tabs tab = model.HasRollcall ? ClassHomeTabActivity.Tabs.ClassScore : ClassHomeTabActivity.Tabs.Rollcall;
                        Open_Activity(model, tab,
                            Adapter.ClassHomeTabActivityIsOpen);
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
            /// There is no try block here, so an exception from the tag cast or from a subscriber
            /// propagates out of the click.
            /// </summary>
            private void RlFile_Click(object sender, EventArgs e)
            {
                int tag = (int)ItemView.Tag;
                var model = Adapter.Model.Calendars[tag];

                Adapter.OnBtnFileClick?.Invoke(model);
            }
        }
    }
}
