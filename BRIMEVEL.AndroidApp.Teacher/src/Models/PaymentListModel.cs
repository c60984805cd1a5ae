/*
 * One payment row. Its date and price are preformatted strings.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
	public class PaymentListModel
	{
		/// <summary>
		/// Decimal id, not the long used by most other models.
		/// </summary>
		public decimal Id { get; set; }
		public string Date { get; set; }
		public string Price { get; set; }
		public string Desc { get; set; }
	}
}
