/*
 * Describes a class offered for online registration. Every field is a display string, including
 * session count, capacity and price, and CodedId carries its coded id.
 */
namespace BRIMEVEL.AndroidApp.Student.Models.OnlineRegister
{
    public class OnlineRegisterCurentClassModel
    {
        public string Name { set; get; }

        public string Code { set; get; }
        public string Course { set; get; }
        public string Teacher { set; get; }
        public string Branch { set; get; }
        public string DayOfWeek { set; get; }
        public string Date { set; get; }
        public string Session_Count { set; get; }
        public string Capacity { set; get; }
        public string Price { set; get; }
        public string CodedId { set; get; }


    }
}
