namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// A student's scores in one of their classes, as the portal sends them for the student's
    /// details (StudentModel.StudentScoreClasses); no screen shows them yet.
    /// </summary>
    public class StudentScoreClassModel
    {
    }
}
