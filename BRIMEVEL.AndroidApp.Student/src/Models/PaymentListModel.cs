/*
 * One payment row: date, price, time, subject, pay type and receiver as strings, with a decimal Id
 * beside its coded form.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class PaymentListModel
    {
        public string Date { get; set; }
        public string Price { get; set; }
        public string Desc { get; set; }
        public decimal Id { get; set; }
        public string CodedId { get; set; }
        public string Reciver { get; set; }
        public string Time { get; set; }
        public string Subject { get; set; }
        public string PayType { get; set; }

    }
}
