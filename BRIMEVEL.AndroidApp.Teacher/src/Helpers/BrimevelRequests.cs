using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Models.Requests;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// The final-score requests (BrimevelApp.BrimevelRequests); the reply is read into
    /// BrimevelResponse.Object.
    /// </summary>
    public class BrimevelRequests
    {
        public async Task<BrimevelResponse> GetFinalScores(GetFinalScoreRequest request)
        {
            var result = await HttpClientHelper.RequestWebApiAsync(AppConstant.GET_FINAL_SCORE + request.Id);
            return BrimevelResponse.From<FinalScoreBaseModel>(result);
        }

        /// <summary>
        /// Saves the class's final scores; the reply gives each student's entry id its new
        /// (final score, (total poining, total absence)).
        /// </summary>
        public async Task<BrimevelResponse> AddFinalScore(List<FinalScoreModel> finalScores)
        {
            var result = await HttpClientHelper.RequestWebApiAsync(AppConstant.SET_FINAL_SCORE, RequestTypes.SendDataByDynamic, finalScores);
            return BrimevelResponse.From<Dictionary<long, ValueTuple<decimal, ValueTuple<int, int>>>>(result);
        }
    }

    /// <summary>
    /// The outcome of a BrimevelRequests request: the parsed reply, or the error id (Constants)
    /// and the exception that tells of the failure.
    /// </summary>
    public class BrimevelResponse
    {
        public bool IsSuccess { get; private set; }
        public object Object { get; private set; }
        int errorId;
        Exception exception;

        public int GetErrorId() => errorId;
        public Exception GetException() => exception;

        internal static BrimevelResponse From<T>(Result result)
        {
            if (result.Success)
            {
                return new BrimevelResponse { IsSuccess = true, Object = JsonConvert.DeserializeObject<T>(result.Content) };
            }
            return new BrimevelResponse
            {
                // Offline, or the request got no answer (the helper marks it for a retry): a network error.
                errorId = result.Online && !result.NeedRetry ? Constants.SERVER_ERROR : Constants.NETWORK_IO,
                exception = new Exception(result.Message),
            };
        }
    }
}
