using Android.Widget;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// Glide helpers of the app.
    /// </summary>
    public static class GlideX
    {
        /// <summary>
        /// Stops Glide's load into the view and frees what it shows.
        /// </summary>
        public static void Clear(ImageView view)
        {
            Bumptech.Glide.Glide.With(view.Context).Clear(view);
        }
    }
}
