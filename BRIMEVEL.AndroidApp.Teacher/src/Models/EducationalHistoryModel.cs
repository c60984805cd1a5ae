/*
 * One history list row: class id and title, course title, student count, and an end date held as
 * text.
 */
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class EducationalHistoryModel
    {
        public long ClassId { get; set; }
        public string ClassTitle { get; set; }
        public string CourseTitle { get; set; }
        public int StudentsCount { get; set; }
        public String EndDate { get; set; }
    }
}
