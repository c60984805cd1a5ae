/*
 * Holds one academy's identity and branch, the user name, password and login flag kept with it,
 * and per-academy settings such as the barcode screen flag and default language.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class AcademyModel
    {
        public bool Result { get; set; }
        public string AcademyLogo { get; set; }
        public string AcademyId { get; set; }
        public string AcademyName { get; set; }
        public long BranchId { get; set; }
        
        public string UserName { get; set; }
        public string PortalUrl { get; set; }
        public string Password { get; set; }
        public string Me { get; set; }
        public bool IsLogin { get; set; }
        public bool ShowBarcodeScreen { get; set; }
        public string DefaultLanguage { get; set; }
    }

}
