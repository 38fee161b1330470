// IResetPasswordResult: what the dialog behind UIService returns (ResetPasswordResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IResetPasswordResult
	{
		bool Canceled { get; set; }

		string Password { get; set; }
	}
}
