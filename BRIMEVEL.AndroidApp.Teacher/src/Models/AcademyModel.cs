/*
 * Holds one academy's login and display settings: its id, name, logo, portal address, branch,
 * credentials, the Me string and default language, plus flags for the login result, login state
 * and whether the barcode screen is shown.
 */
using SQLite;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class AcademyModel
    {
        public bool Result { get; set; }
        public string AcademyLogo { get; set; }
        public string AcademyId { get; set; }
        public long BranchId { get; set; }
        public string UserName { get; set; }
        public string Me { get; set; }
        public string Password { get; set; }
        public string AcademyName { get; set; }
        public string PortalUrl { get; set; }
        public bool IsLogin { get; set; }
        /// <summary>
        /// Starts false, so the barcode screen stays off unless a caller sets this flag.
        /// </summary>
        public bool ShowBarcodeScreen { get; set; } = false;
        public string DefaultLanguage { get; set; }
    }
}
