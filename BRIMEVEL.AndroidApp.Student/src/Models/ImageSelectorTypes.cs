namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// What ImageSelectorModel.Pic holds: a web address or a local file.
    /// </summary>
    public enum ImageSelectorTypes
    {
        Url,
        LocalUri,
    }
}
