/*
 * One answer by id, holding text or a file path, told apart by IsAnswerText.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class PracticeAnswerModel
    {
        public long Id { get; set; }
        public string Answer { get; set; }
        public bool IsAnswerText { get; set; }
        public string FilePath { get; set; }
    }
}
