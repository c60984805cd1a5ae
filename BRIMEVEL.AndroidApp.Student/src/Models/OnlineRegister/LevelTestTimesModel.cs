namespace BRIMEVEL.AndroidApp.Student.Models.OnlineRegister
{
    /// <summary>
    /// One placement-test time offered to a registering student, every value as display text;
    /// a paid time is paid for by its CodedId and Cost.
    /// </summary>
    public class LevelTestTimesModel
    {
        public string Title { set; get; }
        public string Date { set; get; }
        public string Time { set; get; }
        public string Type { set; get; }
        public string Language { set; get; }
        public string Location { set; get; }
        public string AgeRenge { set; get; }
        public string Cost { set; get; }
        public bool IsFree { set; get; }
        public string CodedId { set; get; }
    }
}
