// ISelectPasswordListEntryResult: what the dialog behind UIService returns (SelectPasswordListEntryResult in UIService implements it).
namespace Core
{
	public interface ISelectPasswordListEntryResult
	{
		bool Canceled { get; set; }

		Daldevel.RemoteDesktopManager.Business.PasswordListItem Result { get; set; }
	}
}
