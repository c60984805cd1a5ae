using System.Threading.Tasks;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// The portal's requests by area. The portal knows the teacher from the session, so the
    /// user's ids are not sent.
    /// </summary>
    public static class Requests
    {
        public static class Education
        {
            public static Task<RequestResponse> GetTodayOnlineClassListAsync(string groupId)
            {
                return RequestResponse.GetAsync(AppConstant.EducationalCalendarForOnlineTraining);
            }

            /// <summary>
            /// The tuition of the classes taught between the two Shamsi dates, of the term termId
            /// (of every term when it is empty).
            /// </summary>
            public static Task<RequestResponse> GetTuitions(string personId, string fromDate, string toDate, string termId)
            {
                return RequestResponse.GetAsync(string.Format(AppConstant.GetTuitionDetailsNew, fromDate, toDate, termId));
            }
        }
    }

    /// <summary>
    /// The reply of a request of Requests: whether it came, the text to tell the user when it
    /// did not, and the reply read as a model.
    /// </summary>
    public class RequestResponse
    {
        Result result;

        public bool GetIsSuccess => result.Success;
        public string FriendlyError => result.Message;

        public Task<T> Get<T>()
        {
            return Task.Run(() => JsonConvert.DeserializeObject<T>(result.Content));
        }

        internal static async Task<RequestResponse> GetAsync(string requestUri)
        {
            return new RequestResponse { result = await HttpClientHelper.RequestWebApiAsync(requestUri) };
        }
    }
}
