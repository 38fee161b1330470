namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// The kinds of items a data source holds, as the type availability settings group them.
	/// </summary>
	public enum ItemTypeEnum
	{
		Session,
		Information,
		Contact,
		Document,
		CredentialEntry,
		Credential,
		CredentialRepository,
		VPN,
		MacroShellScript,
		SessionToolBarApplication,
	}
}
