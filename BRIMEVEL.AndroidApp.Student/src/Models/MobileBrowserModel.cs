/*
 * Holds a URL with lists of browsers and markets, plus texts for the update, install and
 * default-browser cases; StudentOnlineTeachInfo extends it.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{

    public class MobileBrowserModel
    {
        public string Url { get; set; }
        public List<BrowserModel> Browsers { get; set; }
        public List<TitleOrderModel> Markets { get; set; }
        public string NeedUpdateText { get; set; }
        public string NeedInstallText { get; set; }
        public string DefaultBrowserText { get; set; }
    }
}
