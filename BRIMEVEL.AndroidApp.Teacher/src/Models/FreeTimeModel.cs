namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class FreeTimeModel
    {
        /// <summary>
        /// FreeTimeID is decimal, unlike the int FreeTimeDefaultID, so the two are not directly
        /// interchangeable.
        /// </summary>
        public decimal FreeTimeID { get; set; }
        public int FreeTimeDefaultID { get; set; }
        public string Title { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
        public bool Exists { get; set; }
        public bool Active { get; set; }
    }
}
