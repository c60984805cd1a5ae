namespace BRIMEVEL.AndroidApp.Student.Helpers.Input
{
    /// <summary>
    /// The routes PayPartActivity reads; TanyHafezeh is the list of the student's instalment parts.
    /// </summary>
    public static class gherandeServices
    {
        public static string TanyHafezeh => AppConstant.GetPayPartList;
    }
}
