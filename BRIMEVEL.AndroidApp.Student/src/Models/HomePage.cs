/*
 * Carries the home page data in one object: branches, forced-exit and payment flags, slider
 * images, the next session, rollcall and score charts, update info, and the lists of denied pages
 * and hidden menus. With no access modifier, the class is internal to the assembly.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    class HomePage
    {
        public string Branches { get; set; }
        public bool ExitForce { get; set; }
        public bool GoToPay { get; set; }
        public string ExitForceTitle { get; set; }
        public string ExitForceText { get; set; }
        public List<string> SliderImage { get; set; }
        /// <summary>
        /// Newtonsoft.Json reads this property from the JSON key Next_Session, so the underscore in
        /// the payload must stay even though the C# name has none.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Next_Session")]
        public NextSession NextSession { get; set; }
        public RollcallStatus RollcallStatus { get; set; }
        public string FinanStatus { get; set; }
        public bool AllowEditProfile { get; set; }
        public List<ChartScoreDetailsModel> ChartScoreDetails { get; set; }
        public List<educationalCalendar.Calendar> Practices { get; set; }
        public string ServerDate { get; set; }
        public string ApiVersion { get; set; }
        public string Me { get; set; }
        public UpdateInfoModel UpdateInfo { get; set; }
        public bool HasForceSurvey { get; set; }
        public string[] DenyPages { get; set; }
        public string DenyText { get; set; }
        public string[] HideMenus { get; set; }
        public bool ShowPopup { get; set; }
        public bool IsForcePopup { get; set; }
        public string Language { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays null and can be told apart from false.
        /// </summary>
        public bool? HasRules { get; set; }
        public string StoreLink { get; set; }
        public string StorePackage { get; set; }
        public OnlineTest.SessionTestModel SessionForceTest { get; set; }
        public bool IsOldQuiz { get; set; }
        public string WalletCharge { get; set; }
        public bool HasChatBot { get; set; }
    }
}
