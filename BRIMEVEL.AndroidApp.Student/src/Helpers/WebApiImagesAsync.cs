/*
 * Fetches a user's picture from the web API by numeric id or by coded id and returns the image
 * bytes. The reply is a JSON string holding base64 data; a failed request, an undecodable reply or
 * any exception gives null.
 */
using Android.Content;
using Android.Graphics;
using Android.Renderscripts;
using Android.Widget;
using Java.Net;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    public class WebApiImagesAsync
    {
        public static async Task<byte[]> GetUserPicById(long id)
        {
            try
            {
                // The body is JSON-deserialised to a string first, so the base64 text arrives
                // quoted as a JSON string.
                var result = await HttpClientHelper.RequestWebApiAsync(Android.App.Application.Context, AppConstant.GetImageBySigId + id.ToString(), RequestTypes.GetData);
                if (result.Success)
                {
                    return Utils.DecodeString64ToByte(JsonConvert.DeserializeObject<string>(result.Content));
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        public static async Task<byte[]> GetUserPicByCodedSigId(string codedSigId)
        {
            try
            {
                var result = await HttpClientHelper.RequestWebApiAsync(Android.App.Application.Context, AppConstant.GetImageByCodedSigId + codedSigId, RequestTypes.GetData);
                if (result.Success)
                {
                    return Utils.DecodeString64ToByte(JsonConvert.DeserializeObject<string>(result.Content));
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
