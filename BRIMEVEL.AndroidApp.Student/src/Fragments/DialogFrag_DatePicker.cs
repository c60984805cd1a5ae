/*
 * Shows a Persian (Shamsi) calendar as a dialog and passes on each date the adapter's OnDateClick
 * reports through OnDayClick. OnCreateView fills the header from the starting date and builds that
 * month with GetCalendar. Shortly afterwards it pads the same list with 24 months on each side and
 * scrolls to the starting month. Once scrolling stops, a listener jumps to the item with the
 * highest PriorityForScroll. Tapping the year swaps the grid for a year list, and picking a year
 * rebuilds a single month grid for that year. The currentDate field stays fixed after
 * construction, and GetCalendar compares against it to decide which title rows a month gets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;

using Android.Views;
using Android.Widget;

using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using BRIMEVEL.AndroidApp.Student.Adapters;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;

using Newtonsoft.Json;


namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    internal class DialogFrag_DatePicker : AndroidX.Fragment.App.DialogFragment
    {
        /// <summary>
        /// Start date as a zero-padded year/month/day string: the year is read at 0–3, the month at
        /// 5–6 and the day from 8 on. Only the constructor assigns it, so it stays the reference
        /// point for every comparison in GetCalendar.
        /// </summary>
        private string currentDate;
        public event OnDayClickEvent OnDayClick;

        private AndroidX.RecyclerView.Widget.RecyclerView recycler;
        /// <summary>
        /// Items for every month shown, in display order: title rows, seven weekday labels and 35
        /// or 42 day cells per month. MyClass holds this same list object, so replacing the list
        /// needs a new MyClass, as Adapter_Click does.
        /// </summary>
        private List<CalendarModel> calendars;
        private readonly PersianCalendar pc = new PersianCalendar();

        public DialogFrag_DatePicker(string currentDate)
        {
            // Anything IsDate rejects falls back to PreferencesManager.ServerDate.
            if (currentDate.IsDate())
            {
                this.currentDate = currentDate;
            }
            else
            {
                this.currentDate = PreferencesManager.ServerDate;
            }
        }

        /// <summary>
        /// The constructor Android calls when it recreates the dialog, after a rotation for
        /// example; the dialog then opens on the server date.
        /// </summary>
        public DialogFrag_DatePicker() : this(null)
        {
        }

        public override void OnResume()
        {
            base.OnResume();
            Dialog.Window.Attributes.WindowAnimations = Resource.Style.animation2;
            // -2 is Android's WRAP_CONTENT, so the dialog is 59 narrower than the width Utils
            // reports and as tall as its content.
            Dialog.Window.SetLayout(Utils.getScreenWidth(Activity) - 59, -2);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            try
            {
                var v = inflater.Inflate(Resource.Layout.fraq_date_picker, container, false);
                var tv_year = v.FindViewById<TextView>(Resource.Id.tv_year);
                tv_year.Click += Tv_year_Click;
                var tv_month = v.FindViewById<TextView>(Resource.Id.tv_month);
                var tv_day = v.FindViewById<TextView>(Resource.Id.tv_day);
                // The header reads fixed positions of the start date; for example, 1402/07/15
                // gives year 1402, month 7 shown as a name, and day 15.
                tv_year.Text = currentDate.Substring(0, 4).ToPersianNumberIfNeed();
                tv_month.Text = currentDate.Substring(5, 2).ToInt().ToShamsi_String_Month();
                tv_day.Text = currentDate.Substring(8, 2).ToPersianNumberIfNeed();

                recycler = v.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recycler);

                calendars = new List<CalendarModel>();
                // Only the start month is built now, with scrollHere true so its day is marked
                // Selected and its footer title gets ScrollHere.
                calendars.AddRange(GetCalendar(currentDate, true));
                var manager = new AndroidX.RecyclerView.Widget.GridLayoutManager(Activity, 7);
                // Title rows (IsDesc) span all seven columns; every other item takes one column.
                manager.SetSpanSizeLookup(new MyClass(calendars));
                recycler.SetLayoutManager(manager);
                var adapter = new CalendarAdapter(this, calendars, Resource.Layout.item_calendar_datepicker);
                recycler.SetAdapter(adapter);
                adapter.OnDateClick += selected_date =>
                {
                    OnDayClick?.Invoke(selected_date);
                };
                // After the first layout, the recycler's height is pinned to what it measured with
                // one month. When 48 more months are added later, the list scrolls instead of
                // making the dialog taller.
                recycler.Post(() =>
                {
                    var layoutParams = recycler.LayoutParameters;
                    layoutParams.Height = recycler.MeasuredHeight;
                    recycler.LayoutParameters = layoutParams;
                });

                recycler.PostDelayed(() =>
                {
                    try
                    {
                        // Runs 59 ms later. Each pass appends the month i ahead and prepends the
                        // month i back. Prepending in rising i keeps date order: i=1 puts month -1
                        // at index 0, then i=2 puts month -2 in front of it.
                        for (int i = 1; i <= 24; i++)
                        {
                            calendars.AddRange(GetCalendar(pc.AddMonths(currentDate.ToMiladi(), i).ToShamsi(), false));
                            calendars.InsertRange(0, GetCalendar(pc.AddMonths(currentDate.ToMiladi(), i * -1).ToShamsi(), false));
                        }
                        adapter.NotifyDataSetChanged();
                        // Padding months are built with scrollHere false, so only the start
                        // month's footer carries ScrollHere. Single throws unless exactly one item
                        // matches, and the catch below logs that.
                        var position = calendars.IndexOf(calendars.Single(x => x.ScrollHere));
                        recycler.ScrollToPosition(position);

                        // When scrolling comes to rest, jump to the first item with the highest
                        // PriorityForScroll; OrderByDescending keeps list order among ties.
                        var scrollListener = new MyClassScroll(() =>
                        {
                            var index = calendars.IndexOf(calendars.OrderByDescending(x => x.PriorityForScroll).First());
                            recycler.Post(() =>
                            {
                                recycler.ScrollToPosition(index);
                            });
                        });
                        recycler.AddOnScrollListener(scrollListener);
                    }
                    catch (Exception ex)
                    {
                        ErrorManager.AddLog(ex);
                    }
                }, 59);
                return v;
            }
            catch (Java.Lang.IndexOutOfBoundsException)
            {
                return null;
            }
        }

        private void Tv_year_Click(object sender, EventArgs e)
        {
            var manager = new AndroidX.RecyclerView.Widget.LinearLayoutManager(Activity);
            // Removes the month-snapping listener so it can't act while the recycler shows the
            // year list, whose items are not in calendars.
            recycler.ClearOnScrollListeners();
            recycler.SetLayoutManager(manager);
            var list = new List<TitleModel>();
            // Years run from the start year down to 1361; 1360 itself is excluded.
            for (var i = currentDate.Substring(0, 4).ToInt(); i > 1360; i--)
            {
                list.Add(new TitleModel() { Title = i.ToString() });
            }
            var adapter = new TitleModelAdapter(Activity, list);
            adapter.Click += Adapter_Click;
            recycler.SetAdapter(adapter);
        }

        private void Adapter_Click(TitleModel obj)
        {
            // Puts the chosen year into the start date, so 1402/07/15 becomes 1399/07/15 when 1399
            // is picked. this.currentDate itself is left unchanged.
            string date = currentDate.Replace(currentDate.Substring(0, 4), obj.Title);
            calendars = new List<CalendarModel>();
            // Only the chosen month is built, with no padding months and no scroll listener. It is
            // compared with the unchanged start date, so an earlier year gets only a header above
            // the grid and a later year only a footer naming the next month.
            calendars.AddRange(GetCalendar(date, true));
            var manager = new AndroidX.RecyclerView.Widget.GridLayoutManager(Activity, 7);
            manager.SetSpanSizeLookup(new MyClass(calendars));
            recycler.SetLayoutManager(manager);
            var adapter = new CalendarAdapter(this, calendars, Resource.Layout.item_calendar_datepicker);
            recycler.SetAdapter(adapter);
            adapter.OnDateClick += selected_date =>
            {
                OnDayClick?.Invoke(selected_date);
            };
        }

        /// <summary>
        /// Builds one month's items from a date string in the same form as currentDate. A month not
        /// after the start date gets a header titled with its own month. A month not before it gets
        /// a footer titled with the next month. In the assembled list, each later month's title is
        /// thus the footer of the month before it, and the start month gets both. The string
        /// comparison orders by date because both sides share the zero-padded form.
        /// </summary>
        public List<CalendarModel> GetCalendar(string currentDate, bool scrollHere = false)
        {
            try
            {
                var current_milady = currentDate.ToMiladi();
                var year = pc.GetYear(current_milady);
                var month = pc.GetMonth(current_milady);
                // Day of the given date; it only matters for marking Selected when scrollHere is
                // true.
                var day = currentDate.Substring(8).ToInt();
                var noOfDaysInMonth = pc.GetDaysInMonth(year, month);
                // Adding one and wrapping 7 to 0 gives the number of blank cells before day 1; a
                // month starting on Tuesday (2+1) gets 3.
                int dayOfWeek = pc.ToDateTime(year, month, 1, 0, 0, 0, 0).DayOfWeek.ToInt() + 1; //Saturday = 0
                if (dayOfWeek == 7)
                {
                    dayOfWeek = 0;
                }

                var list = new List<CalendarModel>();

                // این درصورتی اجرا میشه که قبل از امروز باشه و هدر رو لیست کنه
                if (currentDate.CompareTo(this.currentDate) <= 0)
                {
                    list.Add(new CalendarModel()
                    {
                        Day = $"{month.ToShamsi_String_Month()} {year.ToString().ToPersianNumberIfNeed()}",
                        IsDesc = true,
                        Tag = $"{year}/{month.ToString("00")}/01"
                    });
                }

                for (int i = 0; i < 7; i++)
                {
                    list.Add(new CalendarModel() { Day = ((DayOfWeek)i).GetDay() });
                }

                int val = 0;
                // The grid has 35 cells, or five weeks, and 42 cells when the month needs a sixth
                // week. Blank strings fill cells before day 1 and after the last day.
                for (int i = 1; i <= (dayOfWeek + noOfDaysInMonth > 35 ? 42 : 35); i++)
                {
                    val = i;
                    // Cell i holds day i minus the leading blanks; with 3 blanks, cell 4 is day 1
                    // and cells 1–3 stay empty.
                    val = val - dayOfWeek;

                    if (val < 1 || val > noOfDaysInMonth)
                    {
                        list.Add(new CalendarModel() { Day = "" });
                    }
                    else
                    {
                        list.Add(new CalendarModel() { Day = val.ToString().ToPersianNumberIfNeed(), Date = $"{year}/{month.ToString("00")}/{val.ToString("00")}", Selected = scrollHere && day == val });
                    }
                }

                // این درصورتی اجرا میشه که بعد از تاریخ جاری باشه و فقط فوتر رو لیست کنه
                if (currentDate.CompareTo(this.currentDate) >= 0)
                {
                    // Month 12's footer rolls over to month 1 of the next year.
                    if (month + 1 == 13)
                    {
                        list.Add(new CalendarModel()
                        {
                            Day = (1).ToShamsi_String_Month() + " " + (year + 1).ToString().ToPersianNumberIfNeed(),
                            IsDesc = true,
                            ScrollHere = scrollHere,
                            Tag = $"{(year + 1)}/01/01"
                        });
                    }
                    else
                    {
                        list.Add(new CalendarModel()
                        {
                            Day = (month + 1).ToShamsi_String_Month() + " " + year.ToString().ToPersianNumberIfNeed(),
                            IsDesc = true,
                            ScrollHere = scrollHere,
                            Tag = $"{year}/{(month + 1).ToString("00")}/01"
                        });
                    }
                }
                return list;
            }
            catch (Java.Lang.IndexOutOfBoundsException)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the given action each time the scroll state becomes 0, RecyclerView's idle state.
        /// </summary>
        private class MyClassScroll : AndroidX.RecyclerView.Widget.RecyclerView.OnScrollListener
        {
            private Action action;

            public MyClassScroll(Action action)
            {
                this.action = action;
            }

            public override void OnScrollStateChanged(AndroidX.RecyclerView.Widget.RecyclerView p0, int newState)
            {
                if (newState == 0)
                {
                    action();
                }
                base.OnScrollStateChanged(p0, newState);
            }
        }

        /// <summary>
        /// Gives title rows the full width of the 7-column grid. It reads the list passed in on
        /// every call, so months added to that list later are covered.
        /// </summary>
        private class MyClass : AndroidX.RecyclerView.Widget.GridLayoutManager.SpanSizeLookup
        {
            private List<CalendarModel> calendars;

            public MyClass(List<CalendarModel> calendars)
            {
                this.calendars = calendars;
            }

            public override int GetSpanSize(int position)
            {
                if (calendars[position].IsDesc)
                {
                    return 7;
                }
                return 1;
            }
        }

        /// <summary>
        /// Signature of OnDayClick; it receives the date string the adapter reports.
        /// </summary>
        public delegate void OnDayClickEvent(string date);
    }
}
