namespace Daldevel.RemoteDesktopManager.Business
{
	public class ConnectionContext
	{
		public string Host { get; set; } = string.Empty;

		public string HostUsername { get; set; } = string.Empty;

		public string HostPassword { get; set; } = string.Empty;

		public string HostDomain { get; set; } = string.Empty;
	}
}
