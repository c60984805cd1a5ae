/*
 * Settable properties for one browser entry: package, priority, logo, version numbers and install
 * or update flags. The class itself derives none of them, including NeedUpdate.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
	public class BrowserModel
	{
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public bool IsDefault { get; set; }
		public string Package { get; set; }
		public int Priority { get; set; }
		public string LogoUrl { get; set; }
		public int Version { get; set; }
		public bool NeedUpdate { get; set; }
		public bool IsInstalled { get; set; }
		public int MinimumVersion { get; set; }
	}
}
