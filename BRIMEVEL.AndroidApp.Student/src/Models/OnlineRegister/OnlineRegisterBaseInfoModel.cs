/*
 * Carries a registrant's base details for online registration, the list of offered languages and
 * the chosen language's id.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models.OnlineRegister
{
    public class OnlineRegisterBaseInfoModel
    {
        public string NationalCode { set; get; }
        public string FirstName { set; get; }
        public string LastName { set; get; }
        public bool Boy_Girl { set; get; }
        public string BirthDay { set; get; }
        /// <summary>
        /// Offered languages; LanguageId is meant to match one entry's id.
        /// </summary>
        public List<OnlineRegisterLanguages> language { set; get; }
        public int LanguageId { set; get; }
        public long RegisterId { set; get; }
    }
}
