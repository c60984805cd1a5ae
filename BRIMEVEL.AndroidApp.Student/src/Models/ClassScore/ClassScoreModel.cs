/*
 * Describes a class's scores as a title with two lists: dated scores per skill and summary scores
 * per skill.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models.ClassScore
{
    internal class ClassScoreModel
    {
        public List<DetailScore> DetailScore { set; get; }
        public List<SummeryScore> SummeryScore { set; get; }
        public string Title { set; get; }

    }

    class DetailScore
    {
        public string Date { set; get; }
        public string SkillTitle { set; get; }
        public float SkillScore { set; get; }

    }

    class SummeryScore
    {
        public string SkillTitle { set; get; }
        public float SkillScore { set; get; }

    }
}
