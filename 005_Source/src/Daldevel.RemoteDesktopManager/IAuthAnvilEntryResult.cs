// IAuthAnvilEntryResult: what the dialog behind UIService returns (AuthAnvilEntryResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IAuthAnvilEntryResult
	{
		Daldevel.RemoteDesktopManager.Business.CredentialDynamicParameterBrowseResult CredentialDynamicParameter { get; set; }

		bool IsConnected { get; set; }
	}
}
