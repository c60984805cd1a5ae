/*
 * Holds a title and a description shown with a color given by resource id.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class DotTitleModel
    {
        public string Title { get; set; }
        public string Desc { get; set; }
        public int ColorResourceId { get; set; }
    }
}
