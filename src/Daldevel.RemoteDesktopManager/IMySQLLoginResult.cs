namespace Daldevel.RemoteDesktopManager
{
	public interface IMySQLLoginResult
	{
		bool Cancel { get; set; }

		System.Security.SecureString Password { get; set; }

		string UserName { get; set; }
	}
}
