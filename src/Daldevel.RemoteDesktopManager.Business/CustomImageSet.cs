namespace Daldevel.RemoteDesktopManager.Business
{
	public class CustomImageSet
	{
		public string ImageName { get; set; }

		public string ImageMD5 { get; set; }

		public string SvgImagePath { get; set; }
	}
}
