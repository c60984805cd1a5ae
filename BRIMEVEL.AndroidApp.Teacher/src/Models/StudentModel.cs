/*
 * A student with ids, name, item values, score details, disciplinary cases, class scores and
 * totals, built on ImageGetAsyncBaseModel.
 */
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class StudentModel: ImageGetAsyncBaseModel
    {
        public String Id { get; set; }
        public Int64 NewId { get; set; }
        public Int64? EntryId { get; set; }
        public String FullName { get; set; }

        /// <summary>
        /// The lists have no initializers and stay null until set.
        /// </summary>
        public List<ItemValueModel> Items { get; set; }

        public List<ChartScoreDetailsModel> Scores { get; set; }
        public List<StudentDisciplinaryCaseModel> DisciplinaryCases { get; set; }
        public List<StudentScoreClassModel> StudentScoreClasses { get; set; }
        /// <summary>
        /// Nullable, so an undecided value stays null instead of becoming false.
        /// </summary>
        public Boolean? CanContinue { get; set; }
        public String Desc { get; set; }
        public decimal FinalScoreResult { get; set; }
        public int TotalPoining { get; set; }
        public int TotalAbsence { get; set; }
    }
}
