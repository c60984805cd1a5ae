namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    /// <summary>
    /// A tab of the main screen: reloaded when the branch changes or the device is back online,
    /// and told when the device goes offline.
    /// </summary>
    public interface IMyFragment
    {
        void Reload();
        void GotToOffLineMode();
    }
}
