/*
 * One key, title and value row, with flags to show a button or a checkbox, the checkbox state, and
 * the button text.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class TitleValueModel
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public string Value { get; set; }
        public bool ButtonVisible { get; set; }
        public bool CheckedBoxVisible { get; set; }
        public bool CheckedBoxValue { get; set; }
        public string ButtonText { get; set; }
    }
}
