/*
 * Today's calendar response, built on BaseResponseModel: a list of entries, a date string and a
 * nullable HtmlForce flag.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class TodayEduCalendarModel: BaseResponseModel
    {
        public List<EducationalCalendarForOnlineTrainingModel> List { get; set; }
        public string Date { get; set; }
        public bool? HtmlForce { get; set; }
    }
}
