namespace BRIMEVEL.AndroidApp.Student.Models
{
	/// <summary>
	/// Six settable properties, including UserName, Password and an integer TypeId, with no
	/// validation.
	/// </summary>
	public class SigninDto
    {
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
		public int TypeId { get; set; }
		public string Url { get; set; }
	}
}
