/*
 * Pairs a skill title with its score as a whole-number percentage.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ChartScoreDetailsModel
    {
        public string SkillTitle { get; set; }
        public int ScorePercent { get; set; }

    }
}
