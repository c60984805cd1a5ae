/*
 * Shows a Persian-calendar date picker as a dialog: the chosen year, month and day sit above a
 * seven-column grid of months that grows in both directions. GetCalendar builds one month of
 * cells, and the grid's span lookup and CalendarAdapter share those cells through the calendars
 * list. After the first layout, the grid's height is fixed and the view jumps to the ScrollHere
 * header. A scroll listener then snaps back to the most recently bound header whenever scrolling
 * stops. Tapping the year swaps in a year list, and picking a year rebuilds the grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using CyleZo.Extentions;

namespace VallaDor.DatePicker
{
	class DialogFrag_DatePicker :DialogFragment
	{
		string currentDate;
		public event OnDayClickEvent OnDayClick;
		public delegate void OnDayClickEvent(string date);
		RecyclerView recycler;
		List<CalendarModel> calendars;
		PersianCalendar pc = new PersianCalendar();
		public DialogFrag_DatePicker(string currentDate)
		{
			if (currentDate.IsDate())
				this.currentDate = currentDate;
			else
				this.currentDate = PersianDatePicker.Instance.TodayPersianDate;
		}

		/// <summary>
		/// The constructor Android calls when it recreates the dialog, after a rotation for
		/// example; the dialog then opens on today's date.
		/// </summary>
		public DialogFrag_DatePicker() : this(null)
		{
		}

		public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState)
		{
			var dialog = base.OnCreateDialog(savedInstanceState);
			dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			return dialog;
		}

		public override void OnResume()
		{
			base.OnResume();
			Display d = Activity.WindowManager.DefaultDisplay;
			Point size = new Point();
			d.GetRealSize(size);
			// Width is the full real screen width less 59 pixels; height follows the content.
			Dialog.Window.SetLayout(size.X - 59, ViewGroup.LayoutParams.WrapContent);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{

				var view = inflater.Inflate(Resource.Layout.vallador_date_picker_dialog_date_picker, container, false);
				TextView tvYear = view.FindViewById<TextView>(Resource.Id.tv_year);
				tvYear.Click += TvYear_Click;
				TextView tvMonth = view.FindViewById<TextView>(Resource.Id.tv_month);
				TextView tvDay = view.FindViewById<TextView>(Resource.Id.tv_day);
				// currentDate is read by fixed positions: characters 0 to 3 hold the year, 5 to 6
				// the month, and 8 to 9 the day.
				tvYear.Text = currentDate.Substring(0, 4).ToPersianNumber();
				tvMonth.Text = int.Parse(currentDate.Substring(5, 2)).ToShamsiStringMonth();
				tvDay.Text = currentDate.Substring(8, 2).ToPersianNumber();
				recycler = view.FindViewById<RecyclerView>(Resource.Id.rv_calendar);
				calendars = new List<CalendarModel>();
				calendars.AddRange(GetCalendar(currentDate, true));
				var gridLayout = new GridLayoutManager(Activity, 7);
				gridLayout.SetSpanSizeLookup(new MyClass(calendars));
				recycler.SetLayoutManager(gridLayout);
				var adapter = new CalendarAdapter(this, calendars, Resource.Layout.vallador_date_picker_item_date_picker);
				recycler.SetAdapter(adapter);
				adapter.OnDateClick += OnDateClick;
				// Posted so it runs after the first layout has measured the grid.
				recycler.Post(AttempToAcquire);
				// Scrolls to the one cell marked ScrollHere. Single throws if there is none or
				// more than one, and the catch only logs. The snap listener is added only after
				// this jump.
				recycler.PostDelayed(() =>
				{
					try
					{
						adapter.NotifyDataSetChanged();
						int position = calendars.IndexOf(calendars.Single(x => x.ScrollHere));
						recycler.ScrollToPosition(position);
						MyClassScroll scrollListener = new MyClassScroll(ScrollToLastHeader);
						recycler.AddOnScrollListener(scrollListener);
					}
					catch (System.Exception ex)
					{

						ex.AddLog();
					}
				}, 59);
				return view;
			}
			catch (Java.Lang.IndexOutOfBoundsException ex)
			{
				ex.AddLog();

				return null;
			}
			catch (System.Exception ex)
			{


				ex.AddLog();

				return null;
			}

		}


		private void TvYear_Click(object sender, EventArgs e)
		{
			var layoutMgr = new LinearLayoutManager(Activity);
			// The header-snap listener is removed so it does not act on the year list.
			recycler.ClearOnScrollListeners();
			recycler.SetLayoutManager(layoutMgr);
			List<TitleModel> models = new List<TitleModel>();
			// Years run from the current one down to 1361; for 1402 that gives 42 rows.
			for (int i = currentDate.Substring(0, 4).ToInt(); i > 1360; i--)
			{
				models.Add(new TitleModel { Title = i.ToString() });
			}

			var adapter = new TitleModelAdapter(Activity, models);
			adapter.OnItemClick += Adapter_Click;
			recycler.SetAdapter(adapter);
		}

		private void Adapter_Click(TitleModel obj)
		{
			string date = currentDate.Replace(currentDate.Substring(0, 4), obj.Title);
			// A fresh list, span lookup and adapter are made together, so the lookup sizes the
			// same items the adapter shows.
			calendars = new List<CalendarModel>();
			calendars.AddRange(GetCalendar(date, true));
			var gridLayout = new GridLayoutManager(Activity, 7);
			gridLayout.SetSpanSizeLookup(new MyClass(calendars));
			recycler.SetLayoutManager(gridLayout);
			CalendarAdapter a = new CalendarAdapter(this, calendars, Resource.Layout.vallador_date_picker_item_date_picker);
			recycler.SetAdapter(a);
			a.OnDateClick += (string selected_date) => { OnDayClick?.Invoke(selected_date); };
		}

		public List<CalendarModel> GetCalendar(string currentDate, bool scrollHere = false)
		{
			try
			{
				var currentMiladi = currentDate.ToMiladi();
				int year = pc.GetYear(currentMiladi);
				int month = pc.GetMonth(currentMiladi);
				// Day of month from character 8 on; it decides which cell is Selected.
				int day = currentDate.Substring(8).ToInt();
				int daysInMonth = pc.GetDaysInMonth(year, month); 
				// dayIndex is how many blank cells come before day 1, with 7 wrapped to 0, so
				// there are at most 6.
				int dayIndex = pc.ToDateTime(year, month, 1, 0, 0, 0, 0).DayOfWeek.ToInt() + 1;
				if (dayIndex == 7)
					dayIndex = 0;

				List<CalendarModel> collection = new List<CalendarModel>();

				// Months on or before the dialog's date get a header above, and months on or after
				// it get one below that names the next month. The starting month gets both, and
				// each added month gets one. Dates are compared as strings, which matches date
				// order for zero-padded year/month/day.
				if (currentDate.CompareTo(this.currentDate) <= 0)
				{
					collection.Add(new CalendarModel { Day = month.ToShamsiStringMonth() + " " + year.ToString().ToPersianNumber(), IsDesc = true, Tag = year.ToString() + "/" + month.ToString("00") + "/01" });
				}


				for (int i = 0; i < 7; i++)
				{
					collection.Add(new CalendarModel { Day = i.GetDay() });
				}
				int z = 0;
				// Five rows of seven unless blanks plus days pass 35. With dayIndex 5 and 31 days
				// the total is 36, so there are 42 cells: 1 at cell 6, 31 at cell 36, and blanks
				// on the rest.
				int cells = dayIndex + daysInMonth > 35 ? 42 : 35;
				for (var i = 1; i <= cells; i++)
				{
					z = i;
					z -= dayIndex;

					if (z < 1 || z > daysInMonth)
						collection.Add(new CalendarModel { Day = "" });
					else
						collection.Add(new CalendarModel { Day = z.ToString().ToPersianNumber(), Date = year + "/" + month.ToString("00") + "/" + z.ToString("00"), Selected = scrollHere && day == z });



				}

				if (currentDate.CompareTo(this.currentDate) >= 0)
				{
					// After the twelfth month the header names month 1 of the next year.
					if (month + 1 == 13)
					{
						collection.Add(new CalendarModel { Day = 1.ToShamsiStringMonth() + " " + (year + 1).ToString().ToPersianNumber(), IsDesc = true, ScrollHere = scrollHere, Tag = (year + 1).ToString() + "/01/01" });

					}
					else
					{
						collection.Add(new CalendarModel { Day = (month + 1).ToShamsiStringMonth() + " " + year.ToString().ToPersianNumber(), IsDesc = true, ScrollHere = scrollHere, Tag = year.ToString() + "/" + (month + 1).ToString("00") + "/01" });

					}
				}

				return collection;


			}
			catch (Java.Lang.IndexOutOfBoundsException ex)
			{

				// Only this exception is caught, giving null; anything else reaches the caller.
				ex.AddLog();

				return null;
			}
		}

		private void OnDateClick(string date)
		{
			OnDayClick?.Invoke(date);
		}

		private void AttempToAcquire()
		{
			var params2 = recycler.LayoutParameters;
			// Fixes the grid's height at what it measured, so the height no longer follows the
			// item count.
			params2.Height = recycler.MeasuredHeight;
			recycler.LayoutParameters = params2;
		}

		private void ScrollToLastHeader()
		{
			// The header with the highest PriorityForScroll is the one bound most recently.
			int position = calendars.IndexOf(calendars.OrderByDescending(x => x.PriorityForScroll).First());
			recycler.Post(() => recycler.ScrollToPosition(position));
		}

		class MyClassScroll : RecyclerView.OnScrollListener
		{
			Action action;
			public MyClassScroll(Action action)
			{
				this.action = action;
			}
			public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
			{
				// Fires only when scrolling comes to rest.
				if (newState == RecyclerView.ScrollStateIdle)
				{
					action.Invoke();
				}
				base.OnScrollStateChanged(recyclerView, newState);
			}
		}
		class MyClass : GridLayoutManager.SpanSizeLookup
		{
			List<CalendarModel> calendars;
			public MyClass( List<CalendarModel> calendars)
			{
				this.calendars = calendars;
			}
			public override int GetSpanSize(int position)
			{
				// Headers span all seven columns; every other cell takes one.
				if (calendars[position].IsDesc)
					return 7;
				else
					return 1;

			}
		}
	}
}
