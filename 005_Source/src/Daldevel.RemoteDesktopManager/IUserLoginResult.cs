// IUserLoginResult: what the dialog behind UIService returns (UserLoginResult in UIService implements it).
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
