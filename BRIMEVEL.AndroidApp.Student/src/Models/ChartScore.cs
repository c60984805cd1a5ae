/*
 * A skill title and an integer percent; nothing here enforces a range.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ChartScore
    {
        public string SkillTitle { get; set; }
        public int ScorePercent { get; set; }
    }
}
