namespace Daldevel.RemoteDesktopManager
{
	public interface IUserLoginResult
	{
		bool Cancel { get; set; }

		string Domain { get; set; }

		string Password { get; set; }

		string UserName { get; set; }
	}
}
