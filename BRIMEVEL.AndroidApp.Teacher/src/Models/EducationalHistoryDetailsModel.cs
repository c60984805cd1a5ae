/*
 * One student's summary in a class history: absence and latency counts, a score as text, and an
 * int status.
 */
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class EducationalHistoryDetailsModel
    {
        public StudentModel Student { get; set; }
        public int AbsenceCount { get; set; }
        public int LatencyCount { get; set; }
        public String ScoreText { get; set; }
        public int Status { get; set; }
    }
}
