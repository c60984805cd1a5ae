namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// The permission request codes the practice screens ask with (BasePermission's codes).
    /// </summary>
    public static class Request_Codes
    {
        public const int PERMISSIONS_CAMERA = BasePermission.REQUEST_CAMERA;
        public const int PERMISSIONS_VOICE = BasePermission.REQUEST_RECORD_AUDIO;
    }
}
