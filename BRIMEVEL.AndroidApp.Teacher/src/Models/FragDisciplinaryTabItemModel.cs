/*
 * Pairs a disciplinary tab item from the student details screens with a disciplinary case model.
 */
using BRIMEVEL.AndroidApp.Teacher.Screens.StudentDetails;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class FragDisciplinaryTabItemModel
    {
        public FragDisciplinaryTabItem TabItem { get; set; }
        public StudentDisciplinaryCaseModel DisciplinaryCaseModel { get; set; }
    }
}
