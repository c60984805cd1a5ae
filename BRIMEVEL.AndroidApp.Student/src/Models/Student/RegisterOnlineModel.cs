using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models.Student
{
    /// <summary>
    /// GetClassInfoForRegister's reply: Result tells whether Object holds the class's registration
    /// rows (fees, wallet, pack, discount, CanRegisterToClass), Message why not.
    /// </summary>
    public class RegisterOnlineModel
    {
        public bool Result { get; set; }
        public string Message { get; set; }
        public List<RegisterOnlineParametersModel> Object { get; set; }
    }
}
