/*
 * Three small shared types: a warning with status and text, an id-title pair with a secondary id
 * and selection flag, and a title with an order.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class WarningModel
    {
        public int Status { get; set; }
        public string Title { get; set; }
        public string WarningText { get; set; }
    }

    public class TitleModel
    {
        /// <summary>
        /// Both ids are decimal rather than integer types.
        /// </summary>
        public decimal ID { get; set; }
        public string Title { get; set; }
        public decimal SecondaryID { get; set; }
        public bool Selected { get; set; }
    }

    public class TitleOrderModel
    {
        public string Title { get; set; }
        public int Order { get; set; }
    }
}
