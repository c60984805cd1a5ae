/*
 * Describes payable items and the reply that lists them, along with the Vahed string and a flag
 * for the rules page.
 */
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class OnlinePaymentModel
    {
        public string Desc { get; set; }
        public string Date { get; set; }
        /// <summary>
        /// Price and DiscountPrice are decimals, so amounts keep exact fractional values rather
        /// than binary floating ones.
        /// </summary>
        public decimal Price { get; set; }
        public decimal DiscountPrice { get; set; }
        public string Tag { get; set; }
        public string JsonModel { get; set; }
        public string Callback { get; set; }
        public bool IsSelected { get; set; }
        public bool IsPayPart { get; set; }
        public bool ShowDiscount { get; set; }
        public string u { get; set; }
    }

    public class OnlinePaymentResponseModel
    {
        public List<OnlinePaymentModel> Items { get; set; }
        public string Vahed { get; set; }
        public bool ShowRulesPage { get; set; }
    }
}
