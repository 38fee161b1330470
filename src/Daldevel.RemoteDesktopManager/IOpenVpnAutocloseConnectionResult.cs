namespace Daldevel.RemoteDesktopManager
{
	public interface IOpenVpnAutocloseConnectionResult
	{
		bool Cancel { get; set; }
	}
}
