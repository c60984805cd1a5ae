namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// The states of a student's class entry that the screens compare with: filling in the
    /// teacher survey is the survey type Teacher.
    /// </summary>
    public static class CourseEntryStatusConstants
    {
        public static readonly int FILLING_TEACHER_SURVEY = AppConstant.SurveyTypes.Teacher;
    }
}
