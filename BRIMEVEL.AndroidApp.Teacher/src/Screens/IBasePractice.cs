using System.Threading.Tasks;
using Android.App;

namespace BRIMEVEL.AndroidApp.Teacher.Screens
{
    /// <summary>
    /// The activity that hosts FragmentPractice and asks the user for its permissions.
    /// </summary>
    public interface IBasePractice
    {
        Activity Activity { get; }
        Task<bool> GetCameraAccess();
        Task<bool> GetReadExternalStorageAccess();
        Task<bool> GetWriteExternalStorageAccess();
        Task<bool> GetRecordAudioAccess();
    }
}
