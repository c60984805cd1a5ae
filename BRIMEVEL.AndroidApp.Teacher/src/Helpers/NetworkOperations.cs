/*
 * Typed GET requests whose parsed reply is put into Result.Data. Each public method names an
 * endpoint and a model type and hands both to GetAsync, which sends the request through
 * HttpClientHelper and parses the content only when it succeeded.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// Requests whose reply is read into Result.Data (BrimevelApp.networkOperations).
    /// </summary>
    public class NetworkOperations
    {
        /// <summary>
        /// The classes the teacher can score now, with their skills.
        /// </summary>
        public Task<Result> GetCurrentClassAsync()
        {
            return GetAsync<List<CurrentClassModel>>(AppConstant.GET_CURRENT_CLASS_ForSetScore);
        }

        public Task<Result> GetEducationalHistoryAsync()
        {
            return GetAsync<List<EducationalHistoryModel>>(AppConstant.GET_EDUCATIONAL_HISTORY);
        }

        public Task<Result> GetEducationalHistoryDetailsAsync(long classId)
        {
            // The class id is appended to the endpoint path as it is.
            return GetAsync<List<EducationalHistoryDetailsModel>>(AppConstant.GET_EDUCATIONAL_HISTORY_Details + classId);
        }

        static async Task<Result> GetAsync<T>(string requestUri)
        {
            var result = await HttpClientHelper.RequestWebApiAsync(requestUri);
            if (result.Success)
            {
                // Data is set only on success; a failed Result comes back as the helper returned
                // it, so callers check Success before casting Data to the model type.
                result.Data = JsonConvert.DeserializeObject<T>(result.Content);
            }
            return result;
        }
    }
}
