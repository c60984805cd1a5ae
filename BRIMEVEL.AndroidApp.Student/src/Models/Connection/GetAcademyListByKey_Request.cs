namespace BRIMEVEL.AndroidApp.Student.Models.Connection
{
    /// <summary>
    /// Asks the directory service for the academies of an app key.
    /// </summary>
    public class GetAcademyListByKey_Request
    {
        public string AppKey { get; set; }
        public string MyContextWrapper { get; set; }
    }
}
