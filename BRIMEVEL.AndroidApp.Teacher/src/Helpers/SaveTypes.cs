namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// Where GallerySaver puts a file: the media collection of its type or the downloads.
    /// </summary>
    public enum SaveTypes
    {
        Gallery,
        Downloads,
    }
}
