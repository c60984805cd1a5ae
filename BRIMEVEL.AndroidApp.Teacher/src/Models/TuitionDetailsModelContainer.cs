using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    /// <summary>
    /// The tuition of the classes taught in a period, and the unit their prices are in.
    /// </summary>
    public class TuitionDetailsModelContainer
    {
        public List<TuitionDetailsNewModel> TuitionDetails { get; set; }
        public string PriceUnit { get; set; }
    }
}
