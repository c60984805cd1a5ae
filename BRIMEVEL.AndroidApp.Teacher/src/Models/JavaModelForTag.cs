namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// A java model united for save model object in view or adapter
    /// </summary>
    public class JavaModelForTag : Java.Lang.Object
    {
        /// <summary>
        /// This is typed object, so readers cast it back to the type they stored.
        /// </summary>
        public object CSharpObject { get; set; }
    }
}
