/*
 * A homework file reference with a flag saying whether it is a voice recording.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace OfflineClass
    {
        public class PracticeFileModel
        {
            public string File { get; set; }
            public bool IsVoice { get; set; }
        }
    }
}
