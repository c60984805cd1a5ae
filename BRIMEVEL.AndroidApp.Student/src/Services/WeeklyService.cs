/*
 * Wraps the weekly-schedule GET request in a ServiceResult. The app instance is passed as the
 * request's context, so a caller needs no screen.
 */
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Services
{
    /// <summary>
    /// The student's weekly timetable from the portal; Data holds the reply's JSON.
    /// </summary>
    public static class WeeklyService
    {
        public class ServiceResult
        {
            public bool IsSuccess { get; set; }
            /// <summary>
            /// Holds the reply's Content unparsed and typed as object, so the caller deserializes
            /// it itself.
            /// </summary>
            public object Data { get; set; }
            public string Message { get; set; }
        }

        public static async Task<ServiceResult> GetStudentWeeklyAsync()
        {
            var result = await HttpClientHelper.RequestWebApiAsync(BrimevelApp.Instance, AppConstant.GET_WEEKLY_SCHEDULE, RequestTypes.GetData);
            // The three fields are copied straight from the request's result, failure included.
            return new ServiceResult { IsSuccess = result.Success, Data = result.Content, Message = result.Message };
        }
    }
}
