namespace Brimevel.Model.Android.Student.OnlineRegister
{
	/// <summary>A branch the online registration offers, as the branch spinner lists it.</summary>
	public class OnlineRegister_Branch_Model
	{
		public int Branche_Id { get; set; }
		public string Branch_Name { get; set; }
	}
}
