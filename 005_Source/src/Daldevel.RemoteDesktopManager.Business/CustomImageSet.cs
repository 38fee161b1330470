// One custom image the user added (an SVG file of the custom images folder): its name, the hash of its base name
// that entries refer to it by, and its file.
namespace Daldevel.RemoteDesktopManager.Business
{
	public class CustomImageSet
	{
		public string ImageName { get; set; }

		public string ImageMD5 { get; set; }

		public string SvgImagePath { get; set; }
	}
}
