namespace Core
{
	public interface ISelectPasswordSafeEntryResult
	{
		bool Canceled { get; set; }

		Daldevel.RemoteDesktopManager.Business.CredentialDynamicParameterBrowseResult CredentialDynamicParameter { get; set; }

		string Password { get; set; }

		string Username { get; set; }
	}
}
