/*
 * Drives a teacher's educational calendar screen, which can be hosted by a fragment or an
 * activity, against an already inflated view. Load binds the widgets, sets the range to the
 * server's today and starts the first request. The date buttons, the two date pickers and the red
 * and orange toggle filters each update FromDate, ToDate or a card Tag, refresh the title text and
 * start InitRequestsAsync again. That request sends the range, ClassId and both toggle states to
 * the web API and binds the returned calendars to the RecyclerView. The collapsible filter panel
 * and its inner date card are sized by animated height changes based on heights measured once
 * after layout.
 */
using Google.Android.Material.TextField;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Android.SweetAlerts;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using AndroidX.AppCompat.App;
using VallaDor.DatePicker;
using AndroidX.CardView.Widget;
using System.Linq;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using BRIMEVEL.AndroidApp.Teacher.Widgets;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class SharedEducationalCalendar
    {
        private static string TAG = "BRIMEVEL.AndroidApp.Teacher.Fragments.FragmentEducationalCalendar";

        View View;
        /// <summary>
        /// Server date as a Shamsi string, read once when the object is created; the Today button
        /// and the today-title checks compare against this value.
        /// </summary>
        string currentDate = PreferencesManager.ServerDate;
        EducationalCalendarHomeModel Model;
        RecyclerView ecRecycler;
        ProgressBar mainProgressBar;

        public long ClassId;

        /// <summary>
        /// FromDate and ToDate are Shamsi date strings sent as-is in the request query and compared
        /// as strings in SetTitle and InitViews.
        /// </summary>
        string FromDate;
        string ToDate;

        LinearLayout llFilter;
        LinearLayout llFilterTitle;
        CardView CardDate;
        CardView btnRed;
        CardView btnOrange;
        CardView btnToday;
        CardView btnCurentWeek;
        CardView btnNextWeek;
        ImageView btnFromDate;
        ImageView btnToDate;
        ImageView btnArrow;
        TextView tvToDate;
        TextView tvFromDate;
        TextView tvFilterTitle;

        /// <summary>
        /// Gregorian date of the first day of the current week; the week buttons and the title
        /// checks all work from it by day offsets.
        /// </summary>
        DateTime WeekFirstDay;

        /// <summary>
        /// Natural heights of the filter panel and the date card, measured once after the first
        /// layout pass and used as animation targets.
        /// </summary>
        int llFilterHeight;
        int cardDateHeight;

        /// <summary>
        /// Passed to the adapter; false only when the range is the single day of currentDate.
        /// </summary>
        bool ShowDate;

        enum FilterLayoutStates { Open, OpenToMore, OpenToLess, Close }
        bool loaded;

        WelnenexTextView noDataForm;

        AppCompatActivity context;
        bool isFromFragment;

        /// <summary>
        /// isFromFragment changes how Reload behaves and is passed to the adapter in inverted form.
        /// </summary>
        public SharedEducationalCalendar(AppCompatActivity context, bool isFromFragment)
        {
            this.context = context;
            this.isFromFragment = isFromFragment;
        }

        /// <summary>
        /// Resets the range to the single day currentDate and works out WeekFirstDay from the
        /// Shamsi day-of-week index. For example, an index of 3 moves the date back three days, and
        /// an index of 0 keeps it as is. The text views must already be bound, so this runs after
        /// InitWidget.
        /// </summary>
        private void Setdate()
        {

            ShowDate = false;
            FromDate = currentDate;
            ToDate = currentDate;
            tvFromDate.Text = currentDate.ToPersianNumberIfNeed();
            tvToDate.Text = currentDate.ToPersianNumberIfNeed();
            var c = currentDate.ToMiladi();
            // ToInt falls back to -1 when the day-of-week value cannot be converted.
            int week_index = Extentions.ToInt(c.ToShamsi_Day_Of_Week(), -1);
            if (week_index == 0)
                WeekFirstDay = c;
            else
                WeekFirstDay = c.AddDays(-week_index);


            SetTitle();
        }

        /// <summary>
        /// Order matters here: the widgets must be bound before Setdate writes to them, and the
        /// request reads FromDate and ToDate, which Setdate fills. The request is started without
        /// being awaited, so loaded becomes true while it is still running.
        /// </summary>
        public void Load(View view)
        {
            View = view;
            InitWidget();
            Setdate();
            InitRequestsAsync().GetAwaiter();
            loaded = true;
        }

        /// <summary>
        /// Finds every widget in View and wires up its click handlers; the filter panel and the
        /// date card are collapsed only after they have been measured.
        /// </summary>
        private void InitWidget()
        {
            Button btnMezrab = View.FindViewById<Button>(Resource.Id.btnOpenMezrabActivity);
            btnMezrab.Click += delegate
            {
                Intent intent = new Intent(context, typeof(Screens.TodayOnlineClassActivity));
                context.StartActivity(intent);
            };

            btnArrow = View.FindViewById<ImageView>(Resource.Id.btnArrow);

            btnOrange = View.FindViewById<CardView>(Resource.Id.btnOrangeFilter);
            btnOrange.Click += BtnOrangeFilter_Click;

            CardDate = View.FindViewById<CardView>(Resource.Id.cardDate);

            btnRed = View.FindViewById<CardView>(Resource.Id.btnRedFilter);
            btnRed.Click += BtnRedFilter_Click;

            btnToDate = View.FindViewById<ImageView>(Resource.Id.btnToDate);
            btnToDate.Click += BtnToDate_Click;

            btnFromDate = View.FindViewById<ImageView>(Resource.Id.btnFromDate);
            btnFromDate.Click += BtnFromDate_Click;
            tvFilterTitle = View.FindViewById<TextView>(Resource.Id.tvFilterTitle);
            tvFromDate = View.FindViewById<TextView>(Resource.Id.tvFromDate);
            tvToDate = View.FindViewById<TextView>(Resource.Id.tvToDate);

            llFilter = View.FindViewById<LinearLayout>(Resource.Id.llFilter);
            // Post runs after layout, so MeasuredHeight holds the full height. The height is saved
            // and also put in Tag, and then the panel is collapsed to 0 so it starts closed.
            llFilter.Post(() =>
            {
                llFilterHeight = llFilter.MeasuredHeight;
                llFilter.Tag = llFilterHeight;
                ViewGroup.LayoutParams p = llFilter.LayoutParameters;
                p.Height = 0;
                llFilter.LayoutParameters = p;
            });
            // The date card is measured and collapsed in the same way, so later animations can
            // grow it back to cardDateHeight.
            CardDate.Post(() =>
            {
                cardDateHeight = CardDate.MeasuredHeight;
                CardDate.Tag = cardDateHeight;
                ViewGroup.LayoutParams p = CardDate.LayoutParameters;
                p.Height = 0;
                CardDate.LayoutParameters = p;
            });

            llFilterTitle = View.FindViewById<LinearLayout>(Resource.Id.llFilterTitle);
            llFilterTitle.Click += LlFilterTitle_Click;


            btnToday = View.FindViewById<CardView>(Resource.Id.btnToday);
            btnToday.Click += BtnToday_Click;

            btnCurentWeek = View.FindViewById<CardView>(Resource.Id.btnCurentWeek);
            btnCurentWeek.Click += BtnCurentWeek_Click;

            btnNextWeek = View.FindViewById<CardView>(Resource.Id.btnNextWeek);
            btnNextWeek.Click += BtnNextWeek_Click;


            noDataForm = View.FindViewById<WelnenexTextView>(Resource.Id.noDataForm);
            mainProgressBar = View.FindViewById<ProgressBar>(Resource.Id.mainprogressBar);
            ecRecycler = View.FindViewById<RecyclerView>(Resource.Id.educationalCalendarRecycler);
            ecRecycler.SetLayoutManager(new LinearLayoutManager(context, LinearLayoutManager.Vertical, false));
        }

        /// <summary>
        /// The title's Tag acts as the open/closed flag: null means closed, and any value means
        /// open.
        /// </summary>
        private void LlFilterTitle_Click(object sender, EventArgs e)
        {
            if (llFilterTitle.Tag == null)
            {
                llFilterTitle.Tag = 1;
                SetFilterLayoutHeight(FilterLayoutStates.Open);
            }
            else
            {
                llFilterTitle.Tag = null;
                SetFilterLayoutHeight(FilterLayoutStates.Close);
            }
        }
        /// <summary>
        /// Animates two heights in parallel: the filter panel from tfrom to tto1 and the date card
        /// from from2 to tto2. With llFilterHeight 400 and cardDateHeight 150 and no toggle on,
        /// Open grows the panel 0→400 and the card 0→150. With a toggle on, Open grows the panel
        /// 0→150 and leaves the card alone. OpenToLess shrinks the panel 400→150 and the card
        /// 150→0, and OpenToMore reverses this. Close shrinks the panel from its current target to
        /// 0.
        /// </summary>
        private void SetFilterLayoutHeight(FilterLayoutStates state)
        {
            int tfrom, tto1, tto2, from2;
            if (state == FilterLayoutStates.Open)
            {
                tfrom = 0;
                tto1 = HasToggleFilter() ? cardDateHeight : llFilterHeight;
                from2 = 0;
                tto2 = HasToggleFilter() ? 0 : cardDateHeight;
            }
            else if (state == FilterLayoutStates.OpenToMore)
            {
                tfrom = cardDateHeight;
                tto1 = llFilterHeight;
                from2 = 0;
                tto2 = cardDateHeight;
            }
            else if (state == FilterLayoutStates.OpenToLess)
            {
                tfrom = llFilterHeight;
                tto1 = cardDateHeight;
                from2 = cardDateHeight;
                tto2 = 0;
            }
            else
            {
                tfrom = HasToggleFilter() ? cardDateHeight : llFilterHeight;
                tto1 = 0;
                from2 = HasToggleFilter() ? 0 : cardDateHeight;
                tto2 = 0;
            }
            var animator = ValueAnimator.OfInt(tfrom, tto1);
            animator.Update += (s, e) =>
            {
                int value = (int)e.Animation.AnimatedValue;
                ViewGroup.LayoutParams p = llFilter.LayoutParameters;
                p.Height = value;
                llFilter.LayoutParameters = p;
            };
            animator.AnimationEnd += (s, e) =>
            {
                // The arrow points up (180) when the panel ends open and back to 0 when it ends
                // closed.
                btnArrow.Rotation = tto1 == 0 ? 0 : 180;
            };
            animator.SetDuration(315);

            // When both card heights are 0 the card does not need to move, so only the panel is
            // animated.
            if (from2 == 0 && tto2 == 0)
            {
                animator.Start();
                return;
            }

            var animator2 = ValueAnimator.OfInt(from2, tto2);
            animator2.Update += (s, e) =>
            {
                int value = (int)e.Animation.AnimatedValue;
                ViewGroup.LayoutParams p = CardDate.LayoutParameters;
                p.Height = value;
                CardDate.LayoutParameters = p;
            };
            animator2.AnimationEnd += (s, e) =>
            {
                // The card is removed from layout only when it collapsed while the panel stays
                // open, which is the toggle-filter case. In other cases it is made visible again
                // so later height changes show up.
                if (tto2 == 0 && tto1 != 0)
                    CardDate.Visibility = ViewStates.Gone;
                else if (CardDate.Visibility != ViewStates.Visible)
                    CardDate.Visibility = ViewStates.Visible;
            };
            animator2.SetDuration(315);

            animator2.Start();
            animator.Start();
        }
        /// <summary>
        /// A non-null Tag on either filter card means that toggle is on.
        /// </summary>
        private bool HasToggleFilter()
        {
            if (btnOrange.Tag != null)
                return true;
            if (btnRed.Tag != null)
                return true;
            return false;
        }

        private void BtnNextWeek_Click(object sender, EventArgs e)
        {
            ShowDate = true;
            // Next week starts at day 7 and ends at day 13, right after the current week
            // (0 to 6). SetTitle matches these exact offsets, so they must change
            // together.
            FromDate = WeekFirstDay.AddDays(7).ToShamsi();
            ToDate = WeekFirstDay.AddDays(13).ToShamsi();
            tvFromDate.Text = FromDate.ToPersianNumberIfNeed();
            tvToDate.Text = ToDate.ToPersianNumberIfNeed();
            SetTitle();
            InitRequestsAsync().GetAwaiter();
        }
        /// <summary>
        /// Current week covers day offsets 0 to 6 from WeekFirstDay, the same offsets SetTitle uses
        /// to detect it.
        /// </summary>
        private void BtnCurentWeek_Click(object sender, EventArgs e)
        {
            ShowDate = true;
            FromDate = WeekFirstDay.ToShamsi();
            ToDate = WeekFirstDay.AddDays(6).ToShamsi();
            tvFromDate.Text = FromDate.ToPersianNumberIfNeed();
            tvToDate.Text = ToDate.ToPersianNumberIfNeed();
            SetTitle();
            InitRequestsAsync().GetAwaiter();
        }
        /// <summary>
        /// Today goes back to the single-day range on currentDate through Setdate and then requests
        /// again.
        /// </summary>
        private void BtnToday_Click(object sender, EventArgs e)
        {
            Setdate();
            InitRequestsAsync().GetAwaiter();
        }
        /// <summary>
        /// Seeds the picker with the displayed from-date turned back to English digits, so it opens
        /// at the current selection. A picked date changes only FromDate and keeps ToDate.
        /// </summary>
        private void BtnFromDate_Click(object sender, EventArgs e)
        {
            PersianDatePicker pD = new PersianDatePicker();
            pD.Font = FontSystem.Get_iran_sans(context);
            pD.TodayPersianDate = tvFromDate.Text.ToEnglishNumber();
            pD.OnDateSelected += date =>
            {
                FromDate = date;
                tvFromDate.Text = date.ToPersianNumberIfNeed();
                SetTitle();
                InitRequestsAsync().GetAwaiter();
            };
            pD.ShowDialog(context);
        }
        /// <summary>
        /// Same as the from-date picker but only ToDate is changed; nothing here stops the end date
        /// from being before the start date.
        /// </summary>
        private void BtnToDate_Click(object sender, EventArgs e)
        {
            PersianDatePicker pD = new PersianDatePicker();
            pD.Font = FontSystem.Get_iran_sans(context);
            pD.TodayPersianDate = tvToDate.Text.ToEnglishNumber();
            pD.OnDateSelected += date =>
            {
                ToDate = date;
                tvToDate.Text = date.ToPersianNumberIfNeed();
                SetTitle();
                InitRequestsAsync().GetAwaiter();
            };
            pD.ShowDialog(context);
        }
        /// <summary>
        /// Turns off both toggle filters before anything else, so any date choice also resets the
        /// red and orange filters. ClearDate then finds no toggle set and only whitens the three
        /// date buttons. The title is taken from the first match: current week, next week, today,
        /// or otherwise the literal range.
        /// </summary>
        private void SetTitle()
        {
            ClearCardViewFilter(btnRed, true);
            ClearCardViewFilter(btnOrange, false);

            ClearDate();
            if (FromDate == WeekFirstDay.ToShamsi() && ToDate == WeekFirstDay.AddDays(6).ToShamsi())
            {
                btnCurentWeek.SetCardBackgroundColor(Android.Graphics.Color.ParseColor("#D8F5FF"));
                tvFilterTitle.Text = context.GetString(Resource.String.currentWeek);
            }
            else if (FromDate == WeekFirstDay.AddDays(7).ToShamsi() && ToDate == WeekFirstDay.AddDays(13).ToShamsi())
            {
                btnNextWeek.SetCardBackgroundColor(Android.Graphics.Color.ParseColor("#D8F5FF"));
                tvFilterTitle.Text = context.GetString(Resource.String.WeekNextTitle);
            }
            else if (ToDate == currentDate && FromDate == currentDate)
            {
                tvFilterTitle.Text = context.GetString(Resource.String.today) + " - " + currentDate.ToPersianNumberIfNeed();
                btnToday.SetCardBackgroundColor(Android.Graphics.Color.ParseColor("#D8F5FF"));
            }
            else
            {
                tvFilterTitle.Text = FromDate.ToPersianNumberIfNeed() + "  " + context.GetString(Resource.String.timeToCharacter) + "  " + ToDate.ToPersianNumberIfNeed();
            }
        }
        /// <summary>
        /// When toggles are on, the title lists the active filters, both joined with a connector
        /// word. In every case it resets the three date buttons to a white background.
        /// </summary>
        private void ClearDate()
        {
            if (btnRed.Tag != null && btnOrange.Tag == null)
                tvFilterTitle.Text = context.GetString(Resource.String.NotRollCalledTitle);
            else if (btnRed.Tag == null && btnOrange.Tag != null)
                tvFilterTitle.Text = context.GetString(Resource.String.NotScoreTitle);
            else if (btnRed.Tag != null && btnOrange.Tag != null)
                tvFilterTitle.Text = context.GetString(Resource.String.NotRollCalledTitle) + " " + context.GetString(Resource.String.andConnector) + " " + context.GetString(Resource.String.NotScoreTitle);

            btnToday.SetCardBackgroundColor(Color.White);
            btnNextWeek.SetCardBackgroundColor(Color.White);
            btnCurentWeek.SetCardBackgroundColor(Color.White);
        }
        private void BtnOrangeFilter_Click(object sender, EventArgs e)
        {
            CardView card = sender as CardView;
            SetCardViewFilter(card, false);
        }
        private void BtnRedFilter_Click(object sender, EventArgs e)
        {
            CardView card = sender as CardView;
            SetCardViewFilter(card, true);
        }
        /// <summary>
        /// Switches the tapped filter on, with a filled red or orange background and Tag set to 1,
        /// or off through ClearCardViewFilter. If any toggle is still on, the date card collapses
        /// and the title names the filters. When none are left, the panel grows back and SetTitle
        /// restores the date-based title. A new request follows either way.
        /// </summary>
        private void SetCardViewFilter(CardView card, bool isRollcall)
        {
            var tv = card.FindViewById<TextView>(Resource.Id.cardFilter);
            if (card.Tag == null)
            {
                tv.SetTextColor(Android.Graphics.Color.White);
                int res = isRollcall ? Resource.Drawable.shape_red : Resource.Drawable.shape_orang;
                tv.SetBackgroundResource(res);
                card.Tag = 1;
            }
            else
            {
                ClearCardViewFilter(card, isRollcall);
            }

            if (HasToggleFilter())
            {
                // Posted so the resize happens after the current UI pass; it is skipped when the
                // card is already gone, because the panel is already at its smaller height.
                CardDate.Post(() =>
                {
                    if (CardDate.Visibility != ViewStates.Gone)
                        SetFilterLayoutHeight(FilterLayoutStates.OpenToLess);
                });
                ClearDate();
            }
            else
            {
                llFilter.Post(() =>
                {
                    SetFilterLayoutHeight(FilterLayoutStates.OpenToMore);
                });
                SetTitle();
            }
            InitRequestsAsync().GetAwaiter();
        }

        /// <summary>
        /// Clears the toggle flag and brings back the outlined style in the filter's own color.
        /// </summary>
        private void ClearCardViewFilter(CardView card, bool isRollcall)
        {
            card.Tag = null;
            var textColor = isRollcall ? Resource.Color.red : Resource.Color.orang;
            var tv = card.FindViewById<TextView>(Resource.Id.cardFilter);
            tv.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(context, textColor)));
            var btnResource = isRollcall ? Resource.Drawable.border_red_filter : Resource.Drawable.border_orang_filter;
            tv.SetBackgroundResource(btnResource);
        }


        /// <summary>
        /// Starts with an access check for this page; when access is denied it shows an error and
        /// the empty-state view and stops. When earlier results exist, the list is emptied and the
        /// progress bar shown first. Any exception, Java or .NET, is logged and not rethrown.
        /// </summary>
        public async Task InitRequestsAsync()
        {
            try
            {

                if (!AccessPageHelper.CanOpen("FragmentEducationalCalendar"))
                {
                    Utils.ShowAlert(context, context.Resources.GetString(Resource.String.UnknowErrorText), context.Resources.GetString(Resource.String.AccessPageFaild), InteractiveAlertStyle.Error);
                    Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true, false, 333);
                    return;
                }

                if (Model?.Calendars != null)
                {
                    ecRecycler.SetAdapter(null);
                    noDataForm.Alpha = 0;
                    mainProgressBar.Alpha = 1;
                    mainProgressBar.Visibility = ViewStates.Visible;
                    Utils.ShowHideViewWithAnimation(ecRecycler, mainProgressBar, false, false, 333);
                }

                // The booleans are written into the query through bool.ToString, so the URL
                // carries True or False, for example rollcallNotEnter=True&scoreNotEnter=False.
                bool NotRollcallEnter = btnRed.Tag != null, NotScoreEnter = btnOrange.Tag != null;
                string url = $"Api/Teacher/NewEducationalCalendarByFilter2/?fromDate={FromDate}&toDate={ToDate}&ClassId={ClassId}&rollcallNotEnter={NotRollcallEnter}&scoreNotEnter={NotScoreEnter }";
                Result result = await HttpClientHelper.RequestWebApiAsync(url, RequestTypes.GetData, null, null, true, false, false);

                if (result.Success)
                {
                    Model = JsonConvert.DeserializeObject<EducationalCalendarHomeModel>(result.Content);

                    // A null model, a null list or an empty list all lead to the no-data view and
                    // not to the list.
                    if (Model?.Calendars != null && Model.Calendars.Any())
                        InitViews();
                    else
                        Utils.ShowHideViewWithAnimation(noDataForm, mainProgressBar, true, false, 333);
                }
                else
                {
                    // Offline failures get a fixed no-internet toast and a change to the
                    // list/progress views; online failures only show the server's message.
                    if (!result.Online)
                    {
                        Utils.ShowHideViewWithAnimation(ecRecycler, mainProgressBar, true, true, 333);
                        Utils.ToastShow(context, Resource.String.noInterntMsg, true);
                    }
                    else
                        Utils.ToastShow(context, result.Message, true);
                }
            }
            catch (Java.Lang.Exception exception) { ErrorManager.AddLog(exception, "InitRequests"); }
            catch (Exception exception) { ErrorManager.AddLog(exception, "InitRequests"); }

        }
        /// <summary>
        /// Works out ShowDate from the range and marks, for each ClassId, the earliest entry that
        /// is not old as IsFirstFuture before binding the adapter.
        /// </summary>
        private void InitViews()
        {
            if (ToDate == currentDate && FromDate == currentDate)
                ShowDate = false;
            else
                ShowDate = true;

            try
            {
                // Within a class, entries are ordered by PersianDate and then StartTime. Two
                // entries on the same day at 10:00 and 08:00 would flag the 08:00 one. Old entries
                // are left out before grouping, so they are never flagged.
                Model.Calendars.Where(x => !x.IsOld).GroupBy(x => x.ClassId).ToList().ForEach(x =>
                {
                    x.OrderBy(y => y.PersianDate).ThenBy(y => y.StartTime).FirstOrDefault().IsFirstFuture = true;
                });

                // The adapter's fourth argument is the inverse of isFromFragment; file taps are
                // routed to Adapter_OnBtnFileClick.
                ECalendarsAdapter adapter = new ECalendarsAdapter(context, Model, Resource.Layout.item_education_calendar_home, !isFromFragment, ShowDate);
                adapter.OnBtnFileClick += Adapter_OnBtnFileClick;
                ecRecycler.SetAdapter(adapter);
                Utils.ShowHideViewWithAnimation(ecRecycler, mainProgressBar, true, false, 333);
            }
            catch (Java.Lang.Exception exception) { ErrorManager.AddLog(exception, "InitViews"); }
            catch (Exception exception) { ErrorManager.AddLog(exception, "InitViews"); }
        }

        /// <summary>
        /// File taps only show an error alert on this screen.
        /// </summary>
        private void Adapter_OnBtnFileClick(EducationalCalendarModel model)
        {
            Utils.ShowAlert(context, Resource.String.NotSupportPictureInTeacher, InteractiveAlertStyle.Error, null);
        }
        /// <summary>
        /// Syncs a calendar entry's pictures and returns false if offline or if any server call
        /// fails. Images with ItemId &gt; 0 are already on the server. When their count differs
        /// from model.EC_Files, the full list of ItemIds is sent so the server can remove the rest.
        /// Then every image with ItemId 0 and HasPic is uploaded on its own.
        /// </summary>
        private async Task<bool> Fragment_OnPictureSelected(List<ImageGetAsyncBaseModel> images, EducationalCalendarModel model)
        {
            if (!Utils.IsOnline(context))
            {
                Utils.ToastShow(context, Resource.String.noInterntMsg, true);
                return false;
            }

            bool ok = true;
            if (model.EC_Files.Count != images.Where(x => x.ItemId > 0).Count())
            {
                // Builds a comma list of every image's ItemId, zeros included. For example, ids 5,
                // 0 and 9 become "5,0,9" once the trailing comma is cut.
                List<long> remainingIds = images.Select(x => x.ItemId).ToList();
                string Ids = "";
                remainingIds.ForEach(x =>
                {
                    Ids += x.ToString() + ",";
                });
                if (Ids.EndsWith(","))
                    Ids = Ids.Substring(0, Ids.Length - 1);

                var param = new
                {
                    Ids,
                    EducationalCalendarId = model.EducationalCalendarId
                };
                var result = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/SetEducationalCalendarFilesRemoveDeletedIds", RequestTypes.SendDataByDynamic, param);
                if (!result.Success)
                    ok = false;
            }

            // Uploads run only if the removal step worked; a failed upload sets ok to false but
            // the loop still tries the rest.
            if (ok)
            {
                var unloadedFile = images.Where(x => x.ItemId == 0 && x.HasPic);
                foreach (var file in unloadedFile)
                {
                    var param = new
                    {
                        Picture = Convert.ToBase64String(file.Picture),
                        EducationalCalendarId = model.EducationalCalendarId
                    };
                    var result = await HttpClientHelper.RequestWebApiAsync("Api/Teacher/SetEducationalCalendarFiles", RequestTypes.SendDataByDynamic, param);
                    if (!result.Success)
                        ok = false;
                }
            }

            // The list is requested again only when every call succeeded, so the view shows the
            // server's new file state.
            if (ok)
                InitRequestsAsync().GetAwaiter();

            return ok;
        }

        /// <summary>
        /// On the fragment path it requests again only after Load has run. On the activity path it
        /// binds the widgets when they are not yet bound. It then shows the progress bar and hides
        /// the list before requesting; exceptions from these view changes are logged so the request
        /// still starts.
        /// </summary>
        public void Reload()
        {
            if (isFromFragment)
            {
                if (loaded)
                    InitRequestsAsync().GetAwaiter();
            }
            else
            {
                if (ecRecycler == null)
                    InitWidget();
                try
                {
                    mainProgressBar.Visibility = ViewStates.Visible;
                    mainProgressBar.Alpha = 1;
                    ecRecycler.Alpha = 0;
                }
                catch (Java.Lang.Exception exception) { ErrorManager.AddLog(exception, "Reload"); }
                catch (Exception exception) { ErrorManager.AddLog(exception, "Reload"); }
                InitRequestsAsync().GetAwaiter();
            }
        }
        /// <summary>
        /// Does nothing before Load. After that it cancels every pending request across the app
        /// through BrimevelApp and then updates the list and progress views.
        /// </summary>
        public void GotToOffLineMode()
        {
            if (loaded)
            {
                BrimevelApp.Instance.CancelPendingRequests();
                Utils.ShowHideViewWithAnimation(ecRecycler, mainProgressBar, false, true, 333);
            }
        }
    }

}
