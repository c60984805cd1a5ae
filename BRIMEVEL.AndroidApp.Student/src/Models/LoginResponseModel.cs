/*
 * Holds a login reply: result, block, active and NeedRefreshBranch flags, a message, the name and
 * image, Me and language values, and a list of ChildModel entries from the Parent namespace.
 */
using System.Collections.Generic;
using BRIMEVEL.AndroidApp.Student.Models.Parent;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    internal class LoginResponseModel
    {
        public bool NeedRefreshBranch { get; set; }
        public bool Result { get; set; }
        public bool Block { get; set; }
        public bool Active { get; set; }
        public string Image { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public string Me { get; set; }
        public string Language { get; set; }
        public List<ChildModel> Children { get; set; }
    }
}
