/*
 * A per-class tuition summary. GetSessionPrice reads one session's price out of the
 * comma-separated Sessions_WithPrice text.
 */
using System;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TuitionDetailsNewModel
    {
        public long ClassID { get; set; }
        public string ClassTitle { get; set; }
        public int? SessionCount { get; set; }
        public decimal? SumPriceSession { get; set; }
        public bool IsSub { get; set; }
        public string IsSubText { get; set; }
        public string SessionIds { get; set; }
        public string Sessions_WithPrice { get; set; }

        /// <summary>
        /// Finds the pair whose key is the session id. For example, "101=5000,102=7000" with
        /// SessionId 102 returns 7000, and the "=" in the prefix stops id 10 from matching 101.
        /// </summary>
        internal long GetSessionPrice(TuitionDetailsSessionsModel item)
        {
            // Each of these returns 0: null text, no match, a spaced entry such as " 102=7000", a
            // non-integer price, or any exception.
            try
            {
                var res = this.Sessions_WithPrice?.Split(',').Where(x => x.StartsWith(item.SessionId + "=")).FirstOrDefault()?.Split('=').LastOrDefault();
                if (long.TryParse(res, out long r))
                    return r;
            }
            catch
            {
            }
            return 0;
        }

    }

    class TuitionDetailsSessionsModel
    {
        public long SessionId { get; set; }
        public int SessionNumber { get; set; }
        public string PersianDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public string DayOfWeek { get; set; }
    }
}
