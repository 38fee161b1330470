namespace Client.Scaffolds
{
	using System;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class CredentialsConnectionModel
	{
		[Export("DaldevelHubAlwaysPromptWithList")]
		[Export("daldevelHubAlwaysPromptWithList")]
		public bool DaldevelHubAlwaysPromptWithList
		{
			get { return this.CredentialsConnection.DaldevelHubAlwaysPromptWithList; }
			set { this.Change("DaldevelHubAlwaysPromptWithList", () => this.CredentialsConnection.DaldevelHubAlwaysPromptWithList = value); }
		}

		[Export("DaldevelHubEntryID")]
		[Export("daldevelHubEntryID")]
		public string DaldevelHubEntryID
		{
			get { return this.CredentialsConnection.DaldevelHubEntryID; }
			set { this.Change("DaldevelHubEntryID", () => this.CredentialsConnection.DaldevelHubEntryID = value); }
		}

		[Export("DaldevelHubEntryName")]
		[Export("daldevelHubEntryName")]
		public string DaldevelHubEntryName
		{
			get { return this.CredentialsConnection.DaldevelHubEntryName; }
			set { this.Change("DaldevelHubEntryName", () => this.CredentialsConnection.DaldevelHubEntryName = value); }
		}

		[Export("DaldevelHubMasterKey")]
		[Export("daldevelHubMasterKey")]
		public string DaldevelHubMasterKey
		{
			get { return this.CredentialsConnection.DaldevelHubMasterKey; }
			set { this.Change("DaldevelHubMasterKey", () => this.CredentialsConnection.DaldevelHubMasterKey = value); }
		}

		[Export("DaldevelHubServer")]
		[Export("daldevelHubServer")]
		public string DaldevelHubServer
		{
			get { return this.CredentialsConnection.DaldevelHubServer; }
			set { this.Change("DaldevelHubServer", () => this.CredentialsConnection.DaldevelHubServer = value); }
		}

		[Export("DaldevelHubVaultID")]
		[Export("daldevelHubVaultID")]
		public string DaldevelHubVaultID
		{
			get { return this.CredentialsConnection.DaldevelHubVaultID; }
			set { this.Change("DaldevelHubVaultID", () => this.CredentialsConnection.DaldevelHubVaultID = value); }
		}

		[Export("DaldevelHubVaultName")]
		[Export("daldevelHubVaultName")]
		public string DaldevelHubVaultName
		{
			get { return this.CredentialsConnection.DaldevelHubVaultName; }
			set { this.Change("DaldevelHubVaultName", () => this.CredentialsConnection.DaldevelHubVaultName = value); }
		}

		[Export("DPSAlwaysAskPassword")]
		[Export("dPSAlwaysAskPassword")]
		public bool DPSAlwaysAskPassword
		{
			get { return this.CredentialsConnection.DPSAlwaysAskPassword; }
			set { this.Change("DPSAlwaysAskPassword", () => this.CredentialsConnection.DPSAlwaysAskPassword = value); }
		}

		[Export("DPSAlwaysPromptWithList")]
		[Export("dPSAlwaysPromptWithList")]
		public bool DPSAlwaysPromptWithList
		{
			get { return this.CredentialsConnection.DPSAlwaysPromptWithList; }
			set { this.Change("DPSAlwaysPromptWithList", () => this.CredentialsConnection.DPSAlwaysPromptWithList = value); }
		}

		[Export("DPSCredentialId")]
		[Export("dPSCredentialId")]
		public string DPSCredentialId
		{
			get { return this.CredentialsConnection.DPSCredentialId; }
			set { this.Change("DPSCredentialId", () => this.CredentialsConnection.DPSCredentialId = value); }
		}

		[Export("DPSCredentialName")]
		[Export("dPSCredentialName")]
		public string DPSCredentialName
		{
			get { return this.CredentialsConnection.DPSCredentialName; }
			set { this.Change("DPSCredentialName", () => this.CredentialsConnection.DPSCredentialName = value); }
		}

		[Export("DPSPassword")]
		[Export("dPSPassword")]
		public string DPSPassword
		{
			get { return this.CredentialsConnection.DPSPassword; }
			set { this.Change("DPSPassword", () => this.CredentialsConnection.DPSPassword = value); }
		}

		[Export("DPSRepositoryID")]
		[Export("dPSRepositoryID")]
		public string DPSRepositoryID
		{
			get { return this.CredentialsConnection.DPSRepositoryID; }
			set { this.Change("DPSRepositoryID", () => this.CredentialsConnection.DPSRepositoryID = value); }
		}

		[Export("DPSRepositoryName")]
		[Export("dPSRepositoryName")]
		public string DPSRepositoryName
		{
			get { return this.CredentialsConnection.DPSRepositoryName; }
			set { this.Change("DPSRepositoryName", () => this.CredentialsConnection.DPSRepositoryName = value); }
		}

		[Export("DPSServer")]
		[Export("dPSServer")]
		public string DPSServer
		{
			get { return this.CredentialsConnection.DPSServer; }
			set { this.Change("DPSServer", () => this.CredentialsConnection.DPSServer = value); }
		}

		[Export("DPSUseAzureADAuthentication")]
		[Export("dPSUseAzureADAuthentication")]
		public bool DPSUseAzureADAuthentication
		{
			get { return this.CredentialsConnection.DPSUseAzureADAuthentication; }
			set { this.Change("DPSUseAzureADAuthentication", () => this.CredentialsConnection.DPSUseAzureADAuthentication = value); }
		}

		[Export("DPSUseMyAccountSettings")]
		[Export("dPSUseMyAccountSettings")]
		public bool DPSUseMyAccountSettings
		{
			get { return this.CredentialsConnection.DPSUseMyAccountSettings; }
			set { this.Change("DPSUseMyAccountSettings", () => this.CredentialsConnection.DPSUseMyAccountSettings = value); }
		}

		[Export("DPSUsername")]
		[Export("dPSUsername")]
		public string DPSUsername
		{
			get { return this.CredentialsConnection.DPSUsername; }
			set { this.Change("DPSUsername", () => this.CredentialsConnection.DPSUsername = value); }
		}

		[Export("DPSUseWindowsAuthentication")]
		[Export("dPSUseWindowsAuthentication")]
		public bool DPSUseWindowsAuthentication
		{
			get { return this.CredentialsConnection.DPSUseWindowsAuthentication; }
			set { this.Change("DPSUseWindowsAuthentication", () => this.CredentialsConnection.DPSUseWindowsAuthentication = value); }
		}

		public void SetOnePasswordMode(OnePasswordModeType mode)
		{
			this.Change("OnePasswordMode", () => this.CredentialsConnection.OnePasswordMode = mode);
		}
	}
}
