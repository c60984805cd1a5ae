namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// What an ImageSelectorModel's picture is: a web address or a file on the device.
    /// </summary>
    public enum ImageSelectorTypes
    {
        RemoteUrl,
        LocalUri,
    }
}
