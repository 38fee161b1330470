namespace Daldevel.RemoteDesktopManager.Business
{
	public static class PuttySubMode
	{
		public const int Telnet = (int)PuttyMode.Telnet;
	}
}
