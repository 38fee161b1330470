namespace Daldevel.RemoteDesktopManager
{
	public interface IAuthAnvilEntryResult
	{
		Daldevel.RemoteDesktopManager.Business.CredentialDynamicParameterBrowseResult CredentialDynamicParameter { get; set; }

		bool IsConnected { get; set; }
	}
}
