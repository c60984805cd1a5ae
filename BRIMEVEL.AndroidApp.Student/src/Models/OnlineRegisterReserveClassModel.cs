/*
 * Summarises a class to reserve; the count, date and price are all text, and CodedId names it.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class OnlineRegisterReserveClassModel
    {
        public string Course_Name { get; set; }
        public string Session_Count { get; set; }
        public string Start_date { get; set; }
        public string Price { get; set; }
        public string CodedId { get; set; }
    }

}
