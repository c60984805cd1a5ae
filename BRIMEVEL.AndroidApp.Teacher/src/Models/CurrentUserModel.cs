namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// The signed-in user: the code they signed in with and their user group (the app's user
    /// type, teacher).
    /// </summary>
    public class CurrentUserModel
    {
        public string PersonID { get; set; }
        public string GroupID { get; set; }
    }
}
