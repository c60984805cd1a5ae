namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// The state UploadProgressEvents.ChangeState reports (StateChanged); no state is reported yet.
    /// </summary>
    public enum DownloadState
    {
    }
}
