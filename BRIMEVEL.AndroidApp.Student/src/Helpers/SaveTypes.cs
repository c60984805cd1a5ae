namespace BRIMEVEL.AndroidApp.Student.Helpers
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
