namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PingConnectionMethod
	{
		Ping,
		Port,
	}
}
