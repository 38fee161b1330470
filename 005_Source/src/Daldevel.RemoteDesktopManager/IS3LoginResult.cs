// IS3LoginResult: what the dialog behind UIService returns (S3LoginResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IS3LoginResult
	{
		bool Canceled { get; set; }

		string Email { get; set; }

		string Password { get; set; }
	}
}
