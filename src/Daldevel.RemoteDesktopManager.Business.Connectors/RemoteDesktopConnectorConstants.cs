namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
	public static class RemoteDesktopConnectorConstants
	{
		public const string MsRemoteDesktopExecutable = "/Contents/MacOS/Microsoft Remote Desktop";
	}
}
