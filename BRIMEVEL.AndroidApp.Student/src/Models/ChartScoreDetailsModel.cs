/*
 * The same two properties as ChartScore: a skill title and an integer percent.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ChartScoreDetailsModel
    {
        public string SkillTitle { get; set; }
        public int ScorePercent { get; set; }
    }
}
