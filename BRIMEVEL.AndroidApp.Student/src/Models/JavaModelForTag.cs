/*
 * Lets a plain C# object be carried wherever a Java.Lang.Object is required.
 */
using Java.Lang;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class JavaModelForTag : Object
    {
        public object CSharpObject { get; set; }
    }
}
