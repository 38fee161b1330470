// ImagesPath: the names of the images of the action bars (NSImage.ImageNamed).
namespace Daldevel.RemoteDesktopManager
{
	public static class ImagesPath
	{
		public const string NewFolder = "NewFolder";
		public const string Remove = "Remove";
		public const string SettingGear = "SettingGear";
	}
}
