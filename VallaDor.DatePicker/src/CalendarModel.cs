/*
 * One grid cell; it derives from Java.Lang.Object so the adapter can store it in a View's Tag.
 */
using System;

namespace VallaDor.DatePicker
{

	class CalendarModel : Java.Lang.Object
	{
		public string Date
		{
			get;
			set;
		}
		public string Day
		{
			get;
			set;
		}
		public bool IsDesc
		{
			get;
			set;
		}
		public bool ScrollHere { get; set; }
		public bool Selected { get; set; }
		public string Tag { get; set; }

		public long PriorityForScroll { get; set; }


	}
}
