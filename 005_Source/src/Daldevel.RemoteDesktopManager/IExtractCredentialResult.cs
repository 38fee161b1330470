// IExtractCredentialResult: what the dialog behind UIService returns (ExtractCredentialResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IExtractCredentialResult
	{
		bool ApplyToAllMatchingSession { get; set; }

		bool CreateCredentialInSameGroup { get; set; }

		string NewCredentialEntryName { get; set; }
	}
}
