/*
 * Holds the data for a home page: slider image strings, chart scores, the next session, the
 * rollcall status and the FinanStatus string, each kept in a private field behind a property.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    class HomePage
    {
        List<string> sliderImage;
        List<ChartScore> chartScore;
        NextSession nextSession;
        RollcallStatus rollcallStatus;
        string finanStatus;

        public List<string> SliderImage { get => sliderImage; set => sliderImage = value; }
        public List<ChartScore> ChartScore { get => chartScore; set => chartScore = value; }
        /// <summary>
        /// Newtonsoft.Json reads and writes this property under the JSON name Next_Session, while
        /// the other properties keep their own names.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Next_Session")]
        public NextSession NextSession
        {
            get => nextSession;
            set => nextSession = value;
        }
        public RollcallStatus RollcallStatus { get => rollcallStatus; set => rollcallStatus = value; }
        public string FinanStatus { get => finanStatus; set => finanStatus = value; }
    }
}
