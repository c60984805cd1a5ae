namespace BRIMEVEL.AndroidApp.Teacher.Helpers.Delegates
{
    /// <summary>
    /// A list's last item was bound, so the next page can be loaded.
    /// </summary>
    public delegate void OnScrollEndedHandler();
}
