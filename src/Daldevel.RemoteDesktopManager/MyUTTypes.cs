namespace Daldevel.RemoteDesktopManager
{
	public static class MyUTTypes
	{
		public const string UTTypeIdentifier = "com.daldevel.remotedesktopmanager";
	}
}
