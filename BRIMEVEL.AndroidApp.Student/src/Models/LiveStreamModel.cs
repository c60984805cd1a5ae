namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// JoinLiveStream's reply: whether the student may join the live class, and the class's
    /// address with the browsers that can open it.
    /// </summary>
    public class LiveStreamModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public MobileBrowserModel MobileBrowser { get; set; }
    }
}
