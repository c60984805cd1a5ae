/*
 * A class workbook: pass, continue and maximum score thresholds, a survey flag, and per-skill
 * scores.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace WorkBook
    {
        public class Skill
        {
            public string Title { get; set; }
            /// <summary>
            /// Scores here are float, while the final score types use decimal.
            /// </summary>
            public float Score { get; set; }
            public float FromScore { get; set; }
            /// <summary>
            /// Status here and Survey on WorkBookModel are nullable, so missing values stay null.
            /// </summary>
            public int? Status { get; set; }
        }

        public class WorkBookModel
        {
            public long ClassId { get; set; }
            public bool? Survey { get; set; }
            public string ClassTitle { get; set; }
            public float PassScore { get; set; }
            public float ConScore { get; set; }
            public float MaxScore { get; set; }
            public List<Skill> SkillList { get; set; }
        }
    }
}
