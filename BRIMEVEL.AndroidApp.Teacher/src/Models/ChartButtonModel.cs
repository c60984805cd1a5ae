/*
 * Holds a chart button's title and selection state, both set together by the constructor.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ChartButtonModel
    {
        public string title;
        public bool isSelected;
        /// <summary>
        /// The key argument becomes the title.
        /// </summary>
        public ChartButtonModel(string key, bool isSelected)
        {
            title = key;
            this.isSelected = isSelected;
        }
    }
}
