/*
 * A term's integer id and title, listed in ExtraclassSelectTerm_ClassModel.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class TermModel
    {
        public int TermId { get; set; }
        public string TermTitle { get; set; }


    }
}
