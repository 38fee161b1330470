namespace Daldevel.RemoteDesktopManager.Business
{
	// Where the credentials of one part of an entry come from (typed in, or another entry of the vault) and, once
	// resolved, the user name and password to use.
	public class CredentialModeInfo
	{
		public CredentialSourceMode CredentialSource { get; set; }

		public string UserName { get; set; } = string.Empty;

		public string Password { get; set; } = string.Empty;

		public string CredentialConnectionID { get; set; } = string.Empty;

		public string CredentialConnectionGroup { get; set; } = string.Empty;

		public string CredentialDynamicDescription { get; set; } = string.Empty;

		public string CredentialDynamicValue { get; set; } = string.Empty;
	}
}
