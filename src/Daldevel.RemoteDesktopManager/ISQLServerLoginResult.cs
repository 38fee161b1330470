namespace Daldevel.RemoteDesktopManager
{
	public interface ISQLServerLoginResult
	{
		bool Cancel { get; set; }

		string Domain { get; set; }

		string Password { get; set; }

		bool RememberCredentials { get; set; }

		string UserName { get; set; }
	}
}
