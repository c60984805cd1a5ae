/*
 * Bundles a list of classes from the Student namespace with a list of terms.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class ExtraclassSelectTerm_ClassModel
    {
        public List<Student.ClassModel> Classes { get; set; }
        public List<TermModel> Terms { get; set; }
    }
}
