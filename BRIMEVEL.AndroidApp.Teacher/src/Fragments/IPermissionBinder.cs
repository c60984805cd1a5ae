using Android.App;
using Android.Content;
using Android.Content.PM;

namespace BRIMEVEL.AndroidApp.Teacher.Fragments
{
    /// <summary>
    /// A helper bound to an activity (BindPermissions) that receives the activity's results and
    /// permission answers in its place.
    /// </summary>
    public interface IPermissionBinder
    {
        void OnActivityResultEvent(int requestCode, Result resultCode, Intent data);
        void OnRequestPermissionsResultEvent(int requestCode, string[] permissions, Permission[] grantResults);
    }
}
