// ISSHLoginResult: what the dialog behind UIService returns (SSHLoginResult in UIService implements it).
namespace Core
{
	public interface ISSHLoginResult
	{
		bool Cancel { get; set; }

		string Password { get; set; }

		string UserName { get; set; }
	}
}
