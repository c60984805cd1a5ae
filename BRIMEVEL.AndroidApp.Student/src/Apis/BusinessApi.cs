/*
 * Each public call builds its address from AppConstant and the given ids. It then hands that
 * address to GetAsync along with the model type the reply should be read as. GetAsync makes the
 * GET through HttpClientHelper and wraps the outcome in an ApiResult.
 */
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Rollcall;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Apis
{
    /// <summary>
    /// The portal's calls that come back as a typed model (ApiResult.ResultData).
    /// </summary>
    public static class BusinessApi
    {
        public static Task<ApiResult> GetPreRegisterClassesAsync(Context context)
        {
            return GetAsync<List<RegisterClassModel>>(context, AppConstant.GetClassesForPreRegisterClass);
        }

        public static Task<ApiResult> GetPresenceAbsenceInfoAsPerStudentAssignID(Context context, int classId)
        {
            return GetAsync<List<Rollcall>>(context, AppConstant.GET_PRESENCE + classId);
        }

        public static Task<ApiResult> JoinLiveStreamAsync(Context context, string codedCalendarId, string codedLiveStreamLogId)
        {
            return GetAsync<LiveStreamModel>(context, string.Format(AppConstant.JoinLiveStream, codedCalendarId, codedLiveStreamLogId));
        }

        static async Task<ApiResult> GetAsync<T>(Context context, string url)
        {
            var result = await HttpClientHelper.RequestWebApiAsync(context, url, RequestTypes.GetData);
            var apiResult = new ApiResult { Status = result.Success, Message = result.Message };
            if (result.Success)
            {
                apiResult.ResultData = JsonConvert.DeserializeObject<T>(result.Content);
            }
            else if (result.Online && result.StatusCode != 0)
            {
                apiResult.ResultData = new ErrorModel { Message = result.Message, Numbers = result.StatusCode.ToString(), ExceptionMessage = result.Message };
            }
            else
            {
                // When offline or with no status code, ResultData is just the message string, so
                // callers must check its type.
                apiResult.ResultData = result.Message;
            }
            return apiResult;
        }
    }
}
