/*
 * Pairs a title with a value, both held as strings.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ItemValueModel
    {
        public string Title { get; set; }
        public string Value { get; set; }
    }
}
