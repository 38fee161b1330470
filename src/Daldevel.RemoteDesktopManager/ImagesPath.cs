namespace Daldevel.RemoteDesktopManager
{
	public static class ImagesPath
	{
		public const string NewFolder = "NewFolder";
		public const string Remove = "Remove";
		public const string SettingGear = "SettingGear";
	}
}
