/*
 * Four models for online training: a file or folder entry with a URL, a home reply with files, the
 * start parameters, and a start reply. OnlineTrainingParameterModel and OnlineTrainingStartModel
 * share the URL, browsers, markets and three texts. The parameter model adds a calendar id, an
 * HTML-force option and a server type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class OnlineTrainingFileModel
    {
        public string Name { get; set; }
        public bool IsFolder { get; set; }
        public string Url { get; set; }
    }

    public class OnlineTrainingHomeModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public List<TrainingFileModel> Files { get; set; }
    }

    public class OnlineTrainingParameterModel
    {
        public long CalendarID { get; set; }
        /// <summary>
        /// Nullable, so null means no choice was made, separate from true and false.
        /// </summary>
        public bool? HtmlForce { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// A byte, so it holds values from 0 to 255.
        /// </summary>
        public byte OnlineTrainingServerType { get; set; }
        public System.Collections.Generic.List<BrowserModel> Browsers { get; set; }
        public List<TitleOrderModel> Markets { get; set; }
        public string NeedUpdateText { get; set; }
        public string NeedInstallText { get; set; }
        public string DefaultBrowserText { get; set; }
    }

    /// <summary>
    /// Inherits its success and message handling from BaseResponseModel.
    /// </summary>
    public class OnlineTrainingStartModel : BaseResponseModel
    {
        public string Url { get; set; }
        public System.Collections.Generic.List<BrowserModel> Browsers { get; set; }
        public List<TitleOrderModel> Markets { get; set; }
        public string NeedUpdateText { get; set; }
        public string NeedInstallText { get; set; }
        public string DefaultBrowserText { get; set; }
    }
}
