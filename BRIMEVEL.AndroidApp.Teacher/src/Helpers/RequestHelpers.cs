namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// The portal routes of the screens' requests (BrimevelApp.SendRequestAsync), by screen.
    /// </summary>
    public static class RequestHelpers
    {
        public static class GetData
        {
            /// <summary>
            /// The items of a filter type (AppConstant.FilterTypes) under a parent item.
            /// </summary>
            public static string FilterActivity(string filterType, string filterParent)
            {
                return string.Format(AppConstant.GetFilterItems, filterType, filterParent);
            }
        }
    }
}
