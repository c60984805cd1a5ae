namespace BRIMEVEL.AndroidApp.Student.Models.Parent
{
    /// <summary>
    /// A parent's child as the parent's sign-in lists it: the child's own sign-in and the
    /// picture's sign-in id; IsLogin marks the child the app is signed in as.
    /// </summary>
    public class ChildModel : ImageGetAsyncBaseModel
    {
        public string FullName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public long SigId { get; set; }
        public bool IsLogin { get; set; }
    }
}
