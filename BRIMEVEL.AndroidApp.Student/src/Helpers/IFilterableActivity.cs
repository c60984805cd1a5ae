namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// A screen with a filter form: BaseActivity.SetFilterableActivity puts the layout named here
    /// under the toolbar.
    /// </summary>
    public interface IFilterableActivity
    {
        int FilterLayoutId { get; }
    }
}
