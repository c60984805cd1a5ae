using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Apis
{
    /// <summary>
    /// The student's calls reached through BrimevelApp.Instance.Api; each answers the reply's JSON
    /// in Data.
    /// </summary>
    public class StudentApi
    {
        /// <summary>
        /// The extra classes (workshops) the class offers in the term.
        /// </summary>
        public async Task<ApiResult> GetExtraclassesInList(long classId, int termId)
        {
            var url = AppConstant.GET_STUDENT_EXTRACLASS + termId + "&ClassId=" + classId;
            var result = await HttpClientHelper.RequestWebApiAsync(BrimevelApp.Instance, url, RequestTypes.GetData);
            return new ApiResult { Status = result.Success, Data = result.Content, Message = result.Message };
        }
    }
}
