/*
 * Holds data for entering final scores. FinalScoreBaseModel holds the class-wide pass, continue
 * and maximum thresholds plus one FinalScoreModel per student, and each of those lists that
 * student's skill scores.
 */
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class FinalScoreBaseModel
    {
        public Decimal PassScore { get; set; }
        public Decimal ConScore { get; set; }
        public Decimal MaxScore { get; set; }
        public bool IsPercentlyScores { get; set; }
        public Boolean TeacherAllowSetCanContinue { get; set; }
        /// <summary>
        /// Null unless set, because it has no initializer.
        /// </summary>
        public List<FinalScoreModel> FinalScores { get; set; }
        public String BlinkText { get; set; }
    }

    public class FinalScoreModel
    {
        public StudentModel Student { get; set; }
        public List<SkillScoreModel> Scores { get; set; }
    }
}
