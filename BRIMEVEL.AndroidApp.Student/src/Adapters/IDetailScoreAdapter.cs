using BRIMEVEL.AndroidApp.Student.Models;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    /// <summary>
    /// The host of a DetailScoreAdapter: it gets the skill button the user picked and its place.
    /// </summary>
    public interface IDetailScoreAdapter
    {
        void OnClick(ChartButtonModel model, int position);
    }
}
