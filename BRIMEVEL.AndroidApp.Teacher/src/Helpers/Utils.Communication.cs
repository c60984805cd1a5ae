using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.SweetAlerts;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    /// <summary>
    /// The rest of Utils: the result dialog, the data kept on the device for a later send, and
    /// the file manager's requests.
    /// </summary>
    internal partial class Utils
    {
        /// <summary>
        /// A dialog with one OK button telling the outcome of a save.
        /// </summary>
        public static void ShowSweetDialog(Context context, string title, string text, Constants.SweetAlertDialogStyle style = Constants.SweetAlertDialogStyle.Success)
        {
            Alert.ShowAlert(context, title, text, style == Constants.SweetAlertDialogStyle.Failure ? InteractiveAlertStyle.Error : InteractiveAlertStyle.Success);
        }

        /// <summary>
        /// Writes data as JSON to the app's file named by key (replacing an earlier one); false when
        /// it could not be written.
        /// </summary>
        public static bool ExportJson(Context context, object data, string key)
        {
            try
            {
                File.WriteAllText(Path.Combine(context.FilesDir.AbsolutePath, key + ".json"), JsonConvert.SerializeObject(data));
                return true;
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
                return false;
            }
        }

        public partial class Alert
        {
            public static void ShowToast(Context context, string message, ToastLength length)
            {
                Toast.MakeText(context, message, length).Show();
            }
        }

        /// <summary>
        /// The file manager's requests. Each takes the screen's model, whose members name what to
        /// list, and reads the portal's reply {Success, Message, Classes | Sessions | Files}.
        /// </summary>
        public static class Communication
        {
            public static Task<CommunicationResult> AppTeacherGetClassesAsync(object model)
            {
                return GetAsync(AppConstant.ManageFilesClasses);
            }

            public static Task<CommunicationResult> AppTeacherGetSessionsAsync(object model)
            {
                return GetAsync(AppConstant.ManageFilesSessions + JObject.FromObject(model)["ClassId"]);
            }

            public static Task<CommunicationResult> AppTeacherGetFilesBySessionNumberAsync(object model)
            {
                return GetAsync(AppConstant.ManageFiles + JObject.FromObject(model)["EducationalCalendarFileId"]);
            }

            public static Task<CommunicationResult> AppTeacherGetFilesOfSessionFileFolderAsync(object model)
            {
                var m = JObject.FromObject(model);
                return GetAsync(string.Format(AppConstant.ManageFilesOfFolder, m["SessionFileFolderId"], m["FolderTitle"]));
            }

            /// <summary>
            /// The files of a special model of a session; for online training, the recordings of
            /// the session's online class.
            /// </summary>
            public static Task<CommunicationResult> AppTeacherGetFilesAsync(object model)
            {
                var m = JObject.FromObject(model);
                return GetAsync(string.Format(AppConstant.GetBigBlueButtonRecordings, m["EducationalCalendarId"], m["ClassId"]));
            }

            static async Task<CommunicationResult> GetAsync(string requestUri)
            {
                var result = await HttpClientHelper.RequestWebApiAsync(requestUri);
                if (!result.Success)
                {
                    return new CommunicationResult { Success = false, Message = result.Message };
                }
                var response = JsonConvert.DeserializeObject<CommunicationResult>(result.Content);
                response.Data = result.Content;
                return response;
            }
        }

        /// <summary>
        /// The reply of a Communication request; Data is the reply's whole JSON.
        /// </summary>
        public class CommunicationResult
        {
            public bool Success { get; set; }
            public string Message { get; set; }
            public List<ClassModel> Classes { get; set; }
            public List<EducationalFileModel> Files { get; set; }
            [JsonIgnore]
            public string Data { get; set; }
        }
    }
}
