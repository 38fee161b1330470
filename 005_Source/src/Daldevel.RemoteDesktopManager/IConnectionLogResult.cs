// IConnectionLogResult: what the dialog behind UIService returns (ConnectionLogResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionLogResult
	{
		bool Canceled { get; set; }

		string Message { get; set; }
	}
}
