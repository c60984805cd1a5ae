/*
 * One row with a string id, description and date, the price as text and as a decimal, a status
 * with its integer mode, and whether it is payable with a message.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class PayPartListModel
    {

        public string Id { get; set; }
        public string Desc { get; set; }
        public string Date { get; set; }
        public string PriceText { get; set; }
        public decimal Price { get; set; }
        public string Status { get; set; }
        public int Status_Mode { get; set; }
        public bool Payable { get; set; }
        public string Payable_message { get; set; }
    }
}
