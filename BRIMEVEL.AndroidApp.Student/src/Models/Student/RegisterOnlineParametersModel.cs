/*
 * One field of the online registration form: title, value, first value, key and order. It also
 * records whether the field is listed and whether it shows a checkbox, along with that checkbox's
 * state.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.Student
{
    public class RegisterOnlineParametersModel
    {
        public string Id { get; set; }
        public string Title { set; get; }
        public string Value { set; get; }
        public string FirstValue { set; get; }
        public bool ShowInList { set; get; }
        public string Key { set; get; }
        public int Order { set; get; }
        public bool CheckedBoxVisible { set; get; }
        public bool CheckedBoxValue { set; get; }

    }
}
