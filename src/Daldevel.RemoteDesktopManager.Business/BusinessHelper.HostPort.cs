namespace Daldevel.RemoteDesktopManager.Business
{
	public static partial class BusinessHelper
	{
		/// <summary>"host:port" when the text is a port number, else the host alone.</summary>
		public static string AddPortToHost(string host, string port)
		{
			int portNumber;
			return int.TryParse((port ?? string.Empty).Trim(), out portNumber) ? AddPortToHost(host, portNumber) : host;
		}
	}
}
