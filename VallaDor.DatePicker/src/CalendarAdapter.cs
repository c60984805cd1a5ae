/*
 * Feeds the month grid built by the dialog's GetCalendar into a RecyclerView, one TextView per
 * cell, and extends it as the user scrolls. Binding the first cell prepends the previous month,
 * and binding the cell 30 from the end appends the next. Each bound cell stores its model in the
 * view's Tag. The holder's click handler reads the model back and raises OnDateClick with the
 * cell's date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CyleZo.Extentions;

namespace VallaDor.DatePicker
{
	class CalendarAdapter : RecyclerView.Adapter
	{

		private DialogFrag_DatePicker context;
		public List<CalendarModel> dates;
		private LayoutInflater inflater;
		private int layoutId;
		
		private Color white;
		private Color black;
		private RecyclerView rv;
		/// <summary>
		/// Bind counter for month headers. Each header bound takes the next value, so the header
		/// bound last holds the highest PriorityForScroll, and the dialog scrolls back to that
		/// header.
		/// </summary>
		long x = 0;

		public CalendarAdapter(DialogFrag_DatePicker context, List<CalendarModel> dates, int layoutId)
		{
			this.context = context;
			this.layoutId = layoutId;
			this.dates = dates;
			inflater = LayoutInflater.From(context.Activity);
			white = Color.White;
			black = Color.Black;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var view = inflater.Inflate(layoutId, parent, false);
			var vh = new CalendarViewHolder(this, view);
			return vh;

		}

		public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
		{
			rv = recyclerView;
			base.OnAttachedToRecyclerView(recyclerView);      
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{

			try
			{
				var vh = holder as CalendarViewHolder;
				var user = dates[position];
				vh.ItemView.Tag = user;
				int count = dates.Count;
				if (position == 0)
				{
					// Earliest real date in the list; cells with no Date (weekday names, blanks,
					// headers) are skipped. Moving it back one month gives a date inside the
					// previous month to build from.
					string firstMilady = dates.Where(x => x.Date != null).OrderBy(x => x.Date).First().Date;
					firstMilady = firstMilady.ToMiladi().AddShamsiMonth(-1);
					// The list is shared with the span lookup and the dialog, so inserting
					// changes what they see at once.
					var prependItems = context.GetCalendar(firstMilady, false);
					// Inserting and notifying are posted to the view because the adapter must not
					// be changed or told about changes while it is in the middle of a bind.
					rv.Post(() =>
					{
						try
						{
							dates.InsertRange(0, prependItems);
							this.NotifyItemRangeInserted(0, prependItems.Count);
						}
						catch (System.Exception ex)
						{
							ex.AddLog();
						}
					});

				}
				else if (position == count - 30)
				{
					// Runs when the cell 30 from the end binds, e.g. position 70 of 100, so the
					// next month arrives before the bottom is reached. It is built from the latest
					// date plus one month.
					string backMilady = dates.Where(x => x.Date != null).OrderBy(x => x.Date).Last().Date;
					backMilady = backMilady.ToMiladi().AddShamsiMonth(1);
					var newItems = context.GetCalendar(backMilady, false);
					rv.Post(() =>
					{
						// Read when the post runs, so the new month lands after whatever the list
						// holds by then.
						int startPosition = dates.Count;
						dates.AddRange(newItems);
						this.NotifyItemRangeInserted(startPosition, newItems.Count);
					});

				}

				vh.tvDay.Text = user.Day;
				// Holders are reused, so padding and background are set on every path to clear
				// what an earlier cell left.
				vh.tvDay.SetPadding(5, 0, 5, 0);
				if (user.Selected)
				{
					vh.tvDay.SetBackgroundResource(Resource.Drawable.vallador_date_picker_ripple_oval_btn);
					vh.tvDay.SetTextColor(white);
				}
				else
				{

					vh.tvDay.SetTextColor(black);
					
					if (user.Date == null)
					{
						if (user.IsDesc)
						{
							x++;
							user.PriorityForScroll = x;
							vh.tvDay.SetBackgroundResource(Resource.Drawable.vallador_date_picker_oval2);
							vh.tvDay.SetPadding(40, 0, 40, 0);
						}
						else
						{
							vh.tvDay.Background = null;
						}
					}
					else
					{
						vh.tvDay.SetBackgroundResource(Resource.Drawable.vallador_date_picker_oval1);

					}
				}


			}
			catch (Exception ex)
			{


				ex.AddLog();
			}

		}

		public override int ItemCount => dates.Count;


		public delegate void DateClickEvent(string date);
		public event DateClickEvent OnDateClick;

		public class CalendarViewHolder : RecyclerView.ViewHolder
		{
			internal TextView tvDay;

			public CalendarViewHolder(CalendarAdapter adapter, View itemView) : base(itemView)
			{
				tvDay = itemView.FindViewById<TextView>(Resource.Id.tv_day);
				tvDay.Typeface = PersianDatePicker.Instance.Font;

				tvDay.Click += (s, e) =>
				{

					// Weekday names, blanks and headers have no Date, so clicks on them do
					// nothing.
					var moduleTitle = itemView.Tag as CalendarModel;
					if (moduleTitle.Date != null)
						adapter.OnDateClick?.Invoke(moduleTitle.Date);




				};

			}


		}
	}
}
