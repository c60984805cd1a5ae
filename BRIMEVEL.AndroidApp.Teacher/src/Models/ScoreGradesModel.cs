namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// The grades of a score as ScoreGrades.GetStatus gives them.
    /// </summary>
    public class ScoreGradesModel
    {
        public static class Grades
        {
            public const int PASS = 1;
            public const int ConPASS = 2;
        }
    }
}
