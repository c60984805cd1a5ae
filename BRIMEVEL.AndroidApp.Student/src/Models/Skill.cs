/*
 * One skill score: Score out of FromScore as floats, an optional nullable percent, a text result,
 * a status, and IsSubSkill with a ParentId.
 */
using System;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class Skill
    {
        public string Title { get; set; }
        public float Score { get; set; }
        public float FromScore { get; set; }
        public string FinalScoreText { get; set; }
        public int Status { get; set; }
        public Decimal? ScorePercent { get; set; }
        public bool IsSubSkill { get; set; }
        public string ParentId { get; set; }

    }
}
