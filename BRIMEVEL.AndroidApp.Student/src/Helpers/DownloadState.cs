namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// The state UploadProgressEvents.ChangeState reports through StateChanged; no caller reports
    /// one yet.
    /// </summary>
    public enum DownloadState
    {
    }
}
