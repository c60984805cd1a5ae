namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// Who is using the app: the signed-in teacher, by the code they signed in with.
    /// </summary>
    public static class Configs
    {
        public static string TeacherId => PreferencesManager.StandardCode;
    }
}
