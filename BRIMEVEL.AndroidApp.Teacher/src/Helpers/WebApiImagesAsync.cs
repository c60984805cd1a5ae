/*
 * Downloads images from the web API as base64 text wrapped in JSON and returns them as bytes, or
 * as a base64 string in one case. Each method awaits HttpClientHelper.RequestWebApiAsync with a
 * GetData request and deserializes the content as a JSON string. On a non-success result, or on
 * any exception (which is logged), it returns null.
 */
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class WebApiImagesAsync
    {
        public static async Task<byte[]> GetEducationalCalendarPicById(Android.Content.Context context, long id)
        {
            try
            {
                Result result =
                        await HttpClientHelper.RequestWebApiAsync($"Api/Teacher/DownloadTeacherFile/?EducationalCalendarFileId={id}", RequestTypes.GetData, null, null, true, false);
                if (result.Success)
                {
                    // The body is a JSON string literal, so deserializing removes the quotes and
                    // escapes before Utils.DecodeString64ToByte decodes the base64.
                    string str64_image = JsonConvert.DeserializeObject<string>(result.Content);
                    return Utils.DecodeString64ToByte(str64_image);
                }
            }
            catch (Exception exc)
            { ErrorManager.AddLog(exc); }
            return null;
        }

        public static async Task<byte[]> GetUserPicById(long id)
        {
            try
            {
                // The id is appended directly to the AppConstant.GetImageBySigId prefix.
                Result result = await HttpClientHelper.RequestWebApiAsync($"{AppConstant.GetImageBySigId}{id }", RequestTypes.GetData, null, null, true, false);
                if (result.Success)
                {
                    string str64_image = JsonConvert.DeserializeObject<string>(result.Content);
                    return Utils.DecodeString64ToByte(str64_image);
                }
            }
            catch (Exception exc)
            { ErrorManager.AddLog(exc); }
            return null;
        }

        /// <summary>
        /// Makes the same request as GetUserPicById but takes a string id and returns the base64
        /// text undecoded, leaving decoding to the caller.
        /// </summary>
        public static async Task<string> GetUserStringPicById(string id)
        {
            try
            {
                Result result = await HttpClientHelper.RequestWebApiAsync($"{AppConstant.GetImageBySigId}{id }", RequestTypes.GetData, null, null, true, false);
                if (result.Success)
                {
                    string str64_image = JsonConvert.DeserializeObject<string>(result.Content);
                    return str64_image; ;
                }
            }
            catch (Exception exc)
            { ErrorManager.AddLog(exc); }
            return null;
        }
        public static async Task<byte[]> GetBestStudentPic(long classId)
        {
            try
            {
                // The class id is appended directly to AppConstant.GetBestStudentInfo.
                Result result = await HttpClientHelper.RequestWebApiAsync($"{AppConstant.GetBestStudentInfo}{classId }", RequestTypes.GetData, null, null, true, false);

                if (result.Success)
                {
                    string str64_image = JsonConvert.DeserializeObject<string>(result.Content);
                    // A JSON null body means there is no image, so null is returned before
                    // Convert.FromBase64String, which would throw on null; invalid base64 throws
                    // FormatException, which the catch below logs.
                    if (str64_image == null)
                        return null;
                    return Convert.FromBase64String(str64_image);
                }
            }
            catch (Exception exc)
            { ErrorManager.AddLog(exc); }
            return null;
        }


    }
}
