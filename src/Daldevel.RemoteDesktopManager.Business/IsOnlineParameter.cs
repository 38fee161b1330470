namespace Daldevel.RemoteDesktopManager.Business
{
	public class IsOnlineParameter
	{
		public IsOnlineParameter(string host, int port)
		{
			Host = host;
			Port = port;
		}

		public string Host { get; }

		public int Port { get; }
	}
}
