namespace Daldevel.RemoteDesktopManager
{
	public interface IExtractCredentialResult
	{
		bool ApplyToAllMatchingSession { get; set; }

		bool CreateCredentialInSameGroup { get; set; }

		string NewCredentialEntryName { get; set; }
	}
}
