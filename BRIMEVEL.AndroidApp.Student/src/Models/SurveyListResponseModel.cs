/*
 * Holds the reply for the survey list and its item type; the reply class is named
 * SurverListResponseModel, spelt as it stands.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class SurverListResponseModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public List<SurveyListItemModel> Data { get; set; }
    }
    /// <summary>
    /// One survey: its titles, description, question count and URL, plus the IsForce and HaveRate
    /// flags.
    /// </summary>
    public class SurveyListItemModel
    {
        public string Title { get; set; }
        public string ClassTitle { get; set; }
        public string Desc { get; set; }
        public bool IsForce { get; set; }
        public int QuestionCount { get; set; }
        public string SessionTitle { get; set; }
        public string Url { get; set; }
        public bool HaveRate { get; set; }
    }

    /// <summary>
    /// The surveys the student has already rated, handed to HaveRateActivity.
    /// </summary>
    public class HaveRateModel
    {
        public List<SurveyListItemModel> Items { get; set; }
    }
}
