/*
 * One skill's score limits, value and selection state, with a copy method.
 */
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class SkillScoreModel: ICloneable
    {
        public Int32 ScoreType { get; set; }
        public string SkillTitle { get; set; }
        public Int64 SkillId { get; set; }
        public Decimal MaxScore { get; set; }
        public Decimal MinScore { get; set; }
        public Decimal TempMaxScore { get; set; }
        public Decimal SkillScore { get; set; }
        public Int64 ClassSkillId { get; set; }
        public Int64 Pariority { get; set; }
        public Boolean IsSelected { get; set; }
        public Int32 Order { get; set; }
        public Boolean HasScore { get; set; }

        /// <summary>
        /// MemberwiseClone copies each field. Every field is a value type or a string, so the copy
        /// shares nothing mutable with the source. Callers must cast the returned object.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
