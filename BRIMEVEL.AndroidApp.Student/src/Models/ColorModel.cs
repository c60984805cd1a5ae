/*
 * Four integer channels for red, green, blue and alpha, with no range checks.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
	public class ColorModel
	{
		public int Red { get; set; }
		public int Green { get; set; }
		public int Blue { get; set; }
		public int Alpha { get; set; }
	}
}
