/*
 * Data shapes for a class session's scores. ClassScoreModel carries session-wide values: the
 * skills, the pass, conditional and maximum scores, roll-call state, and the previous session's
 * homework text, pictures and audios. It holds one StudentsClassScoreModel per student, with that
 * student's skill scores, presence, enabled state and homework.
 */
using Brimevel.ForAndroid;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ClassScoreModel
    {
        public string SessionTitle { get; set; }
        public string ClassTitle { get; set; }
        public List<StudentsClassScoreModel> ListStudentsScore { get; set; }


        public List<SkillScoreModel> ClassSkills { get; set; }
        /// <summary>
        /// Nullable, so a missing calendar id stays null rather than becoming 0.
        /// </summary>
        public long? CalendarId { get; set; }
        public bool ExistsRollcall { get; set; }
        public bool IsPercentlyScores { get; set; }

        /// <summary>
        /// Stored as decimal, so fractional scores such as 12.5 are kept exactly.
        /// </summary>
        public decimal PassScore { get; set; }
        public decimal ConScore { get; set; }
        public decimal MaxScore { get; set; }

        public long PreCalendarId { get; set; }

        public bool HasPreSessionPractice { get; set; }

        public string PreSessionHomeWork { get; set; }
        public List<FileModel> PreSessionHomeWorkPictures { get; set; }
        public List<FileModel> PreSessionHomeWorkAudios { get; set; }
    }

    public class StudentsClassScoreModel
    {
        public bool ExistsClassScore { get; set; }

        public StudentModel Student { get; set; }

        public List<SkillScoreModel> ListSkillScore { get; set; }

        public decimal MaxScore { get; set; }
        public decimal Score { get; set; }

        /// <summary>
        /// When Enabled is false, DisableCause can carry the text that explains why.
        /// </summary>
        public bool Enabled { get; set; }
        public string DisableCause { get; set; }

        public bool Presence { get; set; }



        public bool HasSessionPractice { get; set; }

        public long SessionHomeWorkId { get; set; }

        public string SessionHomeWork { get; set; }
        public List<FileModel> SessionHomeWorkPictures { get; set; }
        public List<FileModel> SessionHomeWorkAudios { get; set; }

    }
}
