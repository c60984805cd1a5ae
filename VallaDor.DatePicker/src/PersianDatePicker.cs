/*
 * Public entry point: it holds today's date and the font for the dialog, opens the dialog, and
 * relays a picked date. The constructor stores itself in the static Instance that the dialog
 * reads, so one must exist before a dialog is shown.
 */
using System;
using Android.Graphics;
using Android.OS;
using AndroidX.Fragment.App;

namespace VallaDor.DatePicker
{
	public class PersianDatePicker
	{
		public string TodayPersianDate { get; set; }
		Handler handler;
		public Typeface Font { get; set; }
		public PersianDatePicker()
		{
			handler = new Handler(Looper.MainLooper);
			Instance = this;
		}
		internal static PersianDatePicker Instance;
		public void ShowDialog(FragmentActivity context)
		{
			string className = "PersianDatePicker_TAG";
			FragmentTransaction ft = context.SupportFragmentManager.BeginTransaction();
			Fragment prev = context.SupportFragmentManager.FindFragmentByTag(className);
			if (prev != null)
				ft.Remove(prev);
			DialogFrag_DatePicker fragment = new DialogFrag_DatePicker(TodayPersianDate);
			fragment.Show(ft, className);
			fragment.OnDayClick += date =>
			{
				// After a 59 ms delay on the main thread, the date is raised and then the dialog
				// is closed.
				handler.PostDelayed(() =>
				{
					OnDateSelected?.Invoke(date);
					fragment.Dismiss();
				}, 59);

			};
		}

		public event Action<string> OnDateSelected;

	}
}
