/*
 * Shapes the home page response. Homepage_Model bundles slider image strings, general page info,
 * counts and lists of classes still lacking final scores or roll-call data, update info, and popup
 * and profile flags.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// Count is carried separately from the list, and nothing here ties it to the list's length.
    /// </summary>
    public class FinalScoreDontEnterModel
    {
        public int Count { get; set; }
        public List<FinalScoreDontEnter> ListFinalScoreDontEnter { get; set; }
    }

    public class RollcallAndClassScoreModel
    {
        public int Count { get; set; }
        public List<RollcallAndClassScore> ListRollcallAndClassScore { get; set; }
    }

    /// <summary>
    /// Homepage_Model and HomePageInfo have no access modifier, so they are internal to this
    /// assembly.
    /// </summary>
    class Homepage_Model
    {
        public List<string> SliderImage { get; set; }
        public HomePageInfo HomePageInfo { get; set; }
        public FinalScoreDontEnterModel FinalScoreDontEnterHome { get; set; }
        public RollcallAndClassScoreModel RollcallAndClassScoreHome { get; set; }
        public UpdateInfoModel UpdateInfo { get; set; }
        public bool AllowEditProfile { get; set; }
        public bool ShowPopup { get; set; }
        public bool IsForcePopup { get; set; }

    }

    class HomePageInfo
    {
        public string PreviousSessionPractice { get; set; }
        public string SessionPractice { get; set; }
        public int CurrentClassCount { get; set; }
        public int DaysToEndTerm { get; set; }
        public string DateString { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string ClassTitle { get; set; }
        public string ClassPlace { get; set; }
        public string ServerDate { get; set; }
        public string Language { get; set; }

        public string Me { get; set; }
        public string Branches { get; set; }
        /// <summary>
        /// DenyPages and HideMenus are string arrays that stay null unless set.
        /// </summary>
        public string[] DenyPages { get; set; }
        public string[] HideMenus { get; set; }

    }

}
