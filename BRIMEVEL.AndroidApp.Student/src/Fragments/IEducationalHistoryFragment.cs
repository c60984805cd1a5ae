using Android.Views;

namespace BRIMEVEL.AndroidApp.Student.Fragments
{
    /// <summary>
    /// The host of EducationalHistoryDialogMenuFragment: it gets the tapped action's view.
    /// </summary>
    public interface IEducationalHistoryFragment
    {
        void OnClick(View view);
    }
}
