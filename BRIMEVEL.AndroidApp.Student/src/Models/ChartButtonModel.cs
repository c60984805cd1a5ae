namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// Pairs a title with a selection flag as public fields; the constructor copies key into title.
    /// </summary>
    public class ChartButtonModel
    {
        public string title;
        public bool isSelected;

        public ChartButtonModel(string key, bool isSelected)
        {
            title = key;
            this.isSelected = isSelected;
        }
    }
}
