/*
 * Describes one file by id, with remote and local file paths, a MinPic value, a voice flag and
 * TipAnswer text.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class FileModel
    {
        public long Id { get; set; }
        public string File { get; set; }
        public string MinPic { get; set; }
        public string LocalFile { get; set; }
        public bool IsVoice { get; set; }
        public string TipAnswer { get; set; }


    }
}
