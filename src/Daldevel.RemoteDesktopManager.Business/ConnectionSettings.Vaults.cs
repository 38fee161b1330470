namespace Daldevel.RemoteDesktopManager.Business
{
	using System;

	public partial class CredentialsConnection
	{
		public bool DaldevelHubAlwaysPromptWithList { get; set; }

		public string DaldevelHubEntryID { get; set; } = string.Empty;

		public string DaldevelHubEntryName { get; set; } = string.Empty;

		public string DaldevelHubMasterKey { get; set; } = string.Empty;

		public string DaldevelHubServer { get; set; } = string.Empty;

		public string DaldevelHubVaultID { get; set; } = string.Empty;

		public string DaldevelHubVaultName { get; set; } = string.Empty;

		public bool DPSAlwaysAskPassword { get; set; }

		public bool DPSAlwaysPromptWithList { get; set; }

		public string DPSCredentialId { get; set; } = string.Empty;

		public string DPSCredentialName { get; set; } = string.Empty;

		public string DPSPassword { get; set; } = string.Empty;

		public string DPSRepositoryID { get; set; } = string.Empty;

		public string DPSRepositoryName { get; set; } = string.Empty;

		public string DPSServer { get; set; } = string.Empty;

		public bool DPSUseAzureADAuthentication { get; set; }

		public bool DPSUseMyAccountSettings { get; set; }

		public string DPSUsername { get; set; } = string.Empty;

		public bool DPSUseWindowsAuthentication { get; set; }
	}
}
