/*
 * A training file's URL, source, name and size, all kept as text.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TrainingFileModel
    {
        public string Url { get; set; }
        public string Src { get; set; }
        public string FileName { get; set; }
        public string FileSize { get; set; }
    }
}
