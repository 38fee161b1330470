namespace Client.Scaffolds
{
	using System;
	using System.Collections.Generic;
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public partial class ConnectionMetaInformationModel : ObservableModel
	{
		public ConnectionMetaInformationModel(ConnectionMetaInformation connectionMetaInformation)
		{
			this.connectionMetaInformationField = connectionMetaInformation ?? new ConnectionMetaInformation();
		}

		private readonly ConnectionMetaInformation connectionMetaInformationField;

		[Export("Company")]
		[Export("company")]
		public string Company
		{
			get { return this.ConnectionMetaInformation.Company; }
			set { this.Change("Company", () => this.ConnectionMetaInformation.Company = value); }
		}

		public ConnectionMetaInformation ConnectionMetaInformation
		{
			get { return this.connectionMetaInformationField; }
		}

		[Export("ConnectionSubType")]
		[Export("connectionSubType")]
		public string ConnectionSubType
		{
			get { return this.ConnectionMetaInformation.ConnectionSubType; }
			set { this.Change("ConnectionSubType", () => this.ConnectionMetaInformation.ConnectionSubType = value); }
		}

		[Export("ContactType")]
		[Export("contactType")]
		public ContactConnectionType ContactType
		{
			get { return this.ConnectionMetaInformation.ContactType; }
			set { this.Change("ContactType", () => this.ConnectionMetaInformation.ContactType = value); }
		}

		[Export("Email")]
		[Export("email")]
		public string Email
		{
			get { return this.ConnectionMetaInformation.Email; }
			set { this.Change("Email", () => this.ConnectionMetaInformation.Email = value); }
		}

		[Export("Expiration")]
		[Export("expiration")]
		public NSDate Expiration
		{
			get { return this.ConnectionMetaInformation.Expiration?.ToNSDate(); }
			set { this.Change("Expiration", () => this.ConnectionMetaInformation.Expiration = value == null ? (DateTime?)null : value.ToDateTime()); }
		}

		[Export("FirstName")]
		[Export("firstName")]
		public string FirstName
		{
			get { return this.ConnectionMetaInformation.FirstName; }
			set { this.Change("FirstName", () => this.ConnectionMetaInformation.FirstName = value); }
		}

		[Export("Keywords")]
		[Export("keywords")]
		public string Keywords
		{
			get { return this.ConnectionMetaInformation.Keywords; }
			set { this.Change("Keywords", () => this.ConnectionMetaInformation.Keywords = value); }
		}

		[Export("LastName")]
		[Export("lastName")]
		public string LastName
		{
			get { return this.ConnectionMetaInformation.LastName; }
			set { this.Change("LastName", () => this.ConnectionMetaInformation.LastName = value); }
		}

		[Export("Skype")]
		[Export("skype")]
		public string Skype
		{
			get { return this.ConnectionMetaInformation.Skype; }
			set { this.Change("Skype", () => this.ConnectionMetaInformation.Skype = value); }
		}

		[Export("Website")]
		[Export("website")]
		public string Website
		{
			get { return this.ConnectionMetaInformation.Website; }
			set { this.Change("Website", () => this.ConnectionMetaInformation.Website = value); }
		}
	}

	public partial class CredentialsConnectionModel : ObservableModel
	{
		public CredentialsConnectionModel(CredentialsConnection credentialsConnection)
		{
			this.credentialsConnectionField = credentialsConnection ?? new CredentialsConnection();
		}

		private readonly CredentialsConnection credentialsConnectionField;

		[Export("ConnectionString")]
		[Export("connectionString")]
		public string ConnectionString
		{
			get { return this.CredentialsConnection.ConnectionString; }
			set { this.Change("ConnectionString", () => this.CredentialsConnection.ConnectionString = value); }
		}

		[Export("CredentialManagerEntry")]
		[Export("credentialManagerEntry")]
		public string CredentialManagerEntry
		{
			get { return this.CredentialsConnection.CredentialManagerEntry; }
			set { this.Change("CredentialManagerEntry", () => this.CredentialsConnection.CredentialManagerEntry = value); }
		}

		[Export("CredentialType")]
		[Export("credentialType")]
		public CredentialResolverConnectionType CredentialType
		{
			get { return this.CredentialsConnection.CredentialType; }
			set { this.Change("CredentialType", () => this.CredentialsConnection.CredentialType = value); }
		}

		public CredentialsConnection CredentialsConnection
		{
			get { return this.credentialsConnectionField; }
		}

		[Export("CyberArkAimUseMyAccountSettings")]
		[Export("cyberArkAimUseMyAccountSettings")]
		public bool CyberArkAimUseMyAccountSettings
		{
			get { return this.CredentialsConnection.CyberArkAimUseMyAccountSettings; }
			set { this.Change("CyberArkAimUseMyAccountSettings", () => this.CredentialsConnection.CyberArkAimUseMyAccountSettings = value); }
		}

		[Export("CyberArkPassword")]
		[Export("cyberArkPassword")]
		public string CyberArkPassword
		{
			get { return this.CredentialsConnection.CyberArkPassword; }
			set { this.Change("CyberArkPassword", () => this.CredentialsConnection.CyberArkPassword = value); }
		}

		[Export("CyberArkSafeName")]
		[Export("cyberArkSafeName")]
		public string CyberArkSafeName
		{
			get { return this.CredentialsConnection.CyberArkSafeName; }
			set { this.Change("CyberArkSafeName", () => this.CredentialsConnection.CyberArkSafeName = value); }
		}

		[Export("CyberArkUrl")]
		[Export("cyberArkUrl")]
		public string CyberArkUrl
		{
			get { return this.CredentialsConnection.CyberArkUrl; }
			set { this.Change("CyberArkUrl", () => this.CredentialsConnection.CyberArkUrl = value); }
		}

		[Export("CyberArkUseMyAccountSettings")]
		[Export("cyberArkUseMyAccountSettings")]
		public bool CyberArkUseMyAccountSettings
		{
			get { return this.CredentialsConnection.CyberArkUseMyAccountSettings; }
			set { this.Change("CyberArkUseMyAccountSettings", () => this.CredentialsConnection.CyberArkUseMyAccountSettings = value); }
		}

		[Export("CyberArkUsername")]
		[Export("cyberArkUsername")]
		public string CyberArkUsername
		{
			get { return this.CredentialsConnection.CyberArkUsername; }
			set { this.Change("CyberArkUsername", () => this.CredentialsConnection.CyberArkUsername = value); }
		}

		[Export("CyberArkVirtualDirectoryName")]
		[Export("cyberArkVirtualDirectoryName")]
		public string CyberArkVirtualDirectoryName
		{
			get { return this.CredentialsConnection.CyberArkVirtualDirectoryName; }
			set { this.Change("CyberArkVirtualDirectoryName", () => this.CredentialsConnection.CyberArkVirtualDirectoryName = value); }
		}

		[Export("DashlaneAccountID")]
		[Export("dashlaneAccountID")]
		public string DashlaneAccountID
		{
			get { return this.CredentialsConnection.DashlaneAccountID; }
			set { this.Change("DashlaneAccountID", () => this.CredentialsConnection.DashlaneAccountID = value); }
		}

		[Export("DashlaneAccountName")]
		[Export("dashlaneAccountName")]
		public string DashlaneAccountName
		{
			get { return this.CredentialsConnection.DashlaneAccountName; }
			set { this.Change("DashlaneAccountName", () => this.CredentialsConnection.DashlaneAccountName = value); }
		}

		[Export("DashlaneAlwaysPromptWithList")]
		[Export("dashlaneAlwaysPromptWithList")]
		public bool DashlaneAlwaysPromptWithList
		{
			get { return this.CredentialsConnection.DashlaneAlwaysPromptWithList; }
			set { this.Change("DashlaneAlwaysPromptWithList", () => this.CredentialsConnection.DashlaneAlwaysPromptWithList = value); }
		}

		[Export("DashlanePassword")]
		[Export("dashlanePassword")]
		public string DashlanePassword
		{
			get { return this.CredentialsConnection.DashlanePassword; }
			set { this.Change("DashlanePassword", () => this.CredentialsConnection.DashlanePassword = value); }
		}

		[Export("DashlaneUKI")]
		[Export("dashlaneUKI")]
		public string DashlaneUKI
		{
			get { return this.CredentialsConnection.DashlaneUKI; }
			set { this.Change("DashlaneUKI", () => this.CredentialsConnection.DashlaneUKI = value); }
		}

		[Export("DashlaneUsername")]
		[Export("dashlaneUsername")]
		public string DashlaneUsername
		{
			get { return this.CredentialsConnection.DashlaneUsername; }
			set { this.Change("DashlaneUsername", () => this.CredentialsConnection.DashlaneUsername = value); }
		}

		[Export("Domain")]
		[Export("domain")]
		public string Domain
		{
			get { return this.CredentialsConnection.Domain; }
			set { this.Change("Domain", () => this.CredentialsConnection.Domain = value); }
		}

		[Export("OnePasswordAccountId")]
		[Export("onePasswordAccountId")]
		public string OnePasswordAccountId
		{
			get { return this.CredentialsConnection.OnePasswordAccountId; }
			set { this.Change("OnePasswordAccountId", () => this.CredentialsConnection.OnePasswordAccountId = value); }
		}

		[Export("OnePasswordAccountName")]
		[Export("onePasswordAccountName")]
		public string OnePasswordAccountName
		{
			get { return this.CredentialsConnection.OnePasswordAccountName; }
			set { this.Change("OnePasswordAccountName", () => this.CredentialsConnection.OnePasswordAccountName = value); }
		}

		[Export("OnePasswordAlwaysPromptForPassword")]
		[Export("onePasswordAlwaysPromptForPassword")]
		public bool OnePasswordAlwaysPromptForPassword
		{
			get { return this.CredentialsConnection.OnePasswordAlwaysPromptForPassword; }
			set { this.Change("OnePasswordAlwaysPromptForPassword", () => this.CredentialsConnection.OnePasswordAlwaysPromptForPassword = value); }
		}

		[Export("OnePasswordDatabase")]
		[Export("onePasswordDatabase")]
		public string OnePasswordDatabase
		{
			get { return this.CredentialsConnection.OnePasswordDatabase; }
			set { this.Change("OnePasswordDatabase", () => this.CredentialsConnection.OnePasswordDatabase = value); }
		}

		[Export("OnePasswordDatabasePassword")]
		[Export("onePasswordDatabasePassword")]
		public string OnePasswordDatabasePassword
		{
			get { return this.CredentialsConnection.OnePasswordDatabasePassword; }
			set { this.Change("OnePasswordDatabasePassword", () => this.CredentialsConnection.OnePasswordDatabasePassword = value); }
		}

		[Export("OnePasswordName")]
		[Export("onePasswordName")]
		public string OnePasswordName
		{
			get { return this.CredentialsConnection.OnePasswordName; }
			set { this.Change("OnePasswordName", () => this.CredentialsConnection.OnePasswordName = value); }
		}

		[Export("OnePasswordSecretKey")]
		[Export("onePasswordSecretKey")]
		public string OnePasswordSecretKey
		{
			get { return this.CredentialsConnection.OnePasswordSecretKey; }
			set { this.Change("OnePasswordSecretKey", () => this.CredentialsConnection.OnePasswordSecretKey = value); }
		}

		[Export("OnePasswordUseMyAccountSettings")]
		[Export("onePasswordUseMyAccountSettings")]
		public bool OnePasswordUseMyAccountSettings
		{
			get { return this.CredentialsConnection.OnePasswordUseMyAccountSettings; }
			set { this.Change("OnePasswordUseMyAccountSettings", () => this.CredentialsConnection.OnePasswordUseMyAccountSettings = value); }
		}

		[Export("OnePasswordUsername")]
		[Export("onePasswordUsername")]
		public string OnePasswordUsername
		{
			get { return this.CredentialsConnection.OnePasswordUsername; }
			set { this.Change("OnePasswordUsername", () => this.CredentialsConnection.OnePasswordUsername = value); }
		}

		[Export("OnePasswordUuid")]
		[Export("onePasswordUuid")]
		public string OnePasswordUuid
		{
			get { return this.CredentialsConnection.OnePasswordUuid; }
			set { this.Change("OnePasswordUuid", () => this.CredentialsConnection.OnePasswordUuid = value); }
		}

		[Export("OnePasswordWebUrl")]
		[Export("onePasswordWebUrl")]
		public string OnePasswordWebUrl
		{
			get { return this.CredentialsConnection.OnePasswordWebUrl; }
			set { this.Change("OnePasswordWebUrl", () => this.CredentialsConnection.OnePasswordWebUrl = value); }
		}

		[Export("PMProAccountID")]
		[Export("pMProAccountID")]
		public string PMProAccountID
		{
			get { return this.CredentialsConnection.PMProAccountID; }
			set { this.Change("PMProAccountID", () => this.CredentialsConnection.PMProAccountID = value); }
		}

		[Export("PMProAccountName")]
		[Export("pMProAccountName")]
		public string PMProAccountName
		{
			get { return this.CredentialsConnection.PMProAccountName; }
			set { this.Change("PMProAccountName", () => this.CredentialsConnection.PMProAccountName = value); }
		}

		[Export("PMProAuthToken")]
		[Export("pMProAuthToken")]
		public string PMProAuthToken
		{
			get { return this.CredentialsConnection.PMProAuthToken; }
			set { this.Change("PMProAuthToken", () => this.CredentialsConnection.PMProAuthToken = value); }
		}

		[Export("PMProPort")]
		[Export("pMProPort")]
		public string PMProPort
		{
			get { return this.CredentialsConnection.PMProPort; }
			set { this.Change("PMProPort", () => this.CredentialsConnection.PMProPort = value); }
		}

		[Export("PMProResourceID")]
		[Export("pMProResourceID")]
		public string PMProResourceID
		{
			get { return this.CredentialsConnection.PMProResourceID; }
			set { this.Change("PMProResourceID", () => this.CredentialsConnection.PMProResourceID = value); }
		}

		[Export("PMProResourceName")]
		[Export("pMProResourceName")]
		public string PMProResourceName
		{
			get { return this.CredentialsConnection.PMProResourceName; }
			set { this.Change("PMProResourceName", () => this.CredentialsConnection.PMProResourceName = value); }
		}

		[Export("PMProWebUrl")]
		[Export("pMProWebUrl")]
		public string PMProWebUrl
		{
			get { return this.CredentialsConnection.PMProWebUrl; }
			set { this.Change("PMProWebUrl", () => this.CredentialsConnection.PMProWebUrl = value); }
		}

		[Export("PassPortalEndPoint")]
		[Export("passPortalEndPoint")]
		public string PassPortalEndPoint
		{
			get { return this.CredentialsConnection.PassPortalEndPoint; }
			set { this.Change("PassPortalEndPoint", () => this.CredentialsConnection.PassPortalEndPoint = value); }
		}

		[Export("PassPortalOrganizationPassphrase")]
		[Export("passPortalOrganizationPassphrase")]
		public string PassPortalOrganizationPassphrase
		{
			get { return this.CredentialsConnection.PassPortalOrganizationPassphrase; }
			set { this.Change("PassPortalOrganizationPassphrase", () => this.CredentialsConnection.PassPortalOrganizationPassphrase = value); }
		}

		[Export("PassPortalPassword")]
		[Export("passPortalPassword")]
		public string PassPortalPassword
		{
			get { return this.CredentialsConnection.PassPortalPassword; }
			set { this.Change("PassPortalPassword", () => this.CredentialsConnection.PassPortalPassword = value); }
		}

		[Export("PassPortalPasswordClientID")]
		[Export("passPortalPasswordClientID")]
		public int PassPortalPasswordClientID
		{
			get { return this.CredentialsConnection.PassPortalPasswordClientID; }
			set { this.Change("PassPortalPasswordClientID", () => this.CredentialsConnection.PassPortalPasswordClientID = value); }
		}

		[Export("PassPortalPasswordClientName")]
		[Export("passPortalPasswordClientName")]
		public string PassPortalPasswordClientName
		{
			get { return this.CredentialsConnection.PassPortalPasswordClientName; }
			set { this.Change("PassPortalPasswordClientName", () => this.CredentialsConnection.PassPortalPasswordClientName = value); }
		}

		[Export("PassPortalPasswordCredentialName")]
		[Export("passPortalPasswordCredentialName")]
		public string PassPortalPasswordCredentialName
		{
			get { return this.CredentialsConnection.PassPortalPasswordCredentialName; }
			set { this.Change("PassPortalPasswordCredentialName", () => this.CredentialsConnection.PassPortalPasswordCredentialName = value); }
		}

		[Export("PassPortalPasswordDescription")]
		[Export("passPortalPasswordDescription")]
		public string PassPortalPasswordDescription
		{
			get { return this.CredentialsConnection.PassPortalPasswordDescription; }
			set { this.Change("PassPortalPasswordDescription", () => this.CredentialsConnection.PassPortalPasswordDescription = value); }
		}

		[Export("PassPortalPasswordID")]
		[Export("passPortalPasswordID")]
		public int PassPortalPasswordID
		{
			get { return this.CredentialsConnection.PassPortalPasswordID; }
			set { this.Change("PassPortalPasswordID", () => this.CredentialsConnection.PassPortalPasswordID = value); }
		}

		[Export("PassPortalPasswordUserName")]
		[Export("passPortalPasswordUserName")]
		public string PassPortalPasswordUserName
		{
			get { return this.CredentialsConnection.PassPortalPasswordUserName; }
			set { this.Change("PassPortalPasswordUserName", () => this.CredentialsConnection.PassPortalPasswordUserName = value); }
		}

		[Export("PassPortalPromptForOrganizationPassphrase")]
		[Export("passPortalPromptForOrganizationPassphrase")]
		public bool PassPortalPromptForOrganizationPassphrase
		{
			get { return this.CredentialsConnection.PassPortalPromptForOrganizationPassphrase; }
			set { this.Change("PassPortalPromptForOrganizationPassphrase", () => this.CredentialsConnection.PassPortalPromptForOrganizationPassphrase = value); }
		}

		[Export("PassPortalPromptWithPasswordList")]
		[Export("passPortalPromptWithPasswordList")]
		public bool PassPortalPromptWithPasswordList
		{
			get { return this.CredentialsConnection.PassPortalPromptWithPasswordList; }
			set { this.Change("PassPortalPromptWithPasswordList", () => this.CredentialsConnection.PassPortalPromptWithPasswordList = value); }
		}

		[Export("PassPortalUrl")]
		[Export("passPortalUrl")]
		public string PassPortalUrl
		{
			get { return this.CredentialsConnection.PassPortalUrl; }
			set { this.Change("PassPortalUrl", () => this.CredentialsConnection.PassPortalUrl = value); }
		}

		[Export("PassPortalUsername")]
		[Export("passPortalUsername")]
		public string PassPortalUsername
		{
			get { return this.CredentialsConnection.PassPortalUsername; }
			set { this.Change("PassPortalUsername", () => this.CredentialsConnection.PassPortalUsername = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.CredentialsConnection.Password; }
			set { this.Change("Password", () => this.CredentialsConnection.Password = value); }
		}

		[Export("PasswordListSortPriority")]
		[Export("passwordListSortPriority")]
		public EnumValueModel PasswordListSortPriority
		{
			get { return new EnumValueModel(this.CredentialsConnection.PasswordListSortPriority); }

			set
			{
				if (value != null)
					this.Change("PasswordListSortPriority", () => this.CredentialsConnection.PasswordListSortPriority = (Daldevel.RemoteDesktopManager.Business.PasswordListSortPriority)value.Value);
			}
		}

		[Export("PasswordVaultManagerName")]
		[Export("passwordVaultManagerName")]
		public string PasswordVaultManagerName
		{
			get { return this.CredentialsConnection.PasswordVaultManagerName; }
			set { this.Change("PasswordVaultManagerName", () => this.CredentialsConnection.PasswordVaultManagerName = value); }
		}

		[Export("PasswordVaultManagerUuid")]
		[Export("passwordVaultManagerUuid")]
		public string PasswordVaultManagerUuid
		{
			get { return this.CredentialsConnection.PasswordVaultManagerUuid; }
			set { this.Change("PasswordVaultManagerUuid", () => this.CredentialsConnection.PasswordVaultManagerUuid = value); }
		}

		[Export("PleasantPasswordServerCredentialID")]
		[Export("pleasantPasswordServerCredentialID")]
		public string PleasantPasswordServerCredentialID
		{
			get { return this.CredentialsConnection.PleasantPasswordServerCredentialID; }
			set { this.Change("PleasantPasswordServerCredentialID", () => this.CredentialsConnection.PleasantPasswordServerCredentialID = value); }
		}

		[Export("PleasantPasswordServerCredentialName")]
		[Export("pleasantPasswordServerCredentialName")]
		public string PleasantPasswordServerCredentialName
		{
			get { return this.CredentialsConnection.PleasantPasswordServerCredentialName; }
			set { this.Change("PleasantPasswordServerCredentialName", () => this.CredentialsConnection.PleasantPasswordServerCredentialName = value); }
		}

		[Export("PleasantPasswordServerPassword")]
		[Export("pleasantPasswordServerPassword")]
		public string PleasantPasswordServerPassword
		{
			get { return this.CredentialsConnection.PleasantPasswordServerPassword; }
			set { this.Change("PleasantPasswordServerPassword", () => this.CredentialsConnection.PleasantPasswordServerPassword = value); }
		}

		[Export("PleasantPasswordServerPort")]
		[Export("pleasantPasswordServerPort")]
		public int PleasantPasswordServerPort
		{
			get { return this.CredentialsConnection.PleasantPasswordServerPort; }
			set { this.Change("PleasantPasswordServerPort", () => this.CredentialsConnection.PleasantPasswordServerPort = value); }
		}

		[Export("PleasantPasswordServerUserName")]
		[Export("pleasantPasswordServerUserName")]
		public string PleasantPasswordServerUserName
		{
			get { return this.CredentialsConnection.PleasantPasswordServerUserName; }
			set { this.Change("PleasantPasswordServerUserName", () => this.CredentialsConnection.PleasantPasswordServerUserName = value); }
		}

		[Export("PleasantPasswordServerWebUrl")]
		[Export("pleasantPasswordServerWebUrl")]
		public string PleasantPasswordServerWebUrl
		{
			get { return this.CredentialsConnection.PleasantPasswordServerWebUrl; }
			set { this.Change("PleasantPasswordServerWebUrl", () => this.CredentialsConnection.PleasantPasswordServerWebUrl = value); }
		}

		[Export("PromptForCredential")]
		[Export("promptForCredential")]
		public bool PromptForCredential
		{
			get { return this.CredentialsConnection.PromptForCredential; }
			set { this.Change("PromptForCredential", () => this.CredentialsConnection.PromptForCredential = value); }
		}

		[Export("UseMyAccountSettings")]
		[Export("useMyAccountSettings")]
		public bool UseMyAccountSettings
		{
			get { return this.CredentialsConnection.UseMyAccountSettings; }
			set { this.Change("UseMyAccountSettings", () => this.CredentialsConnection.UseMyAccountSettings = value); }
		}

		[Export("UseMyAccountSettingsForHost")]
		[Export("useMyAccountSettingsForHost")]
		public bool UseMyAccountSettingsForHost
		{
			get { return this.CredentialsConnection.UseMyAccountSettingsForHost; }
			set { this.Change("UseMyAccountSettingsForHost", () => this.CredentialsConnection.UseMyAccountSettingsForHost = value); }
		}

		[Export("UserName")]
		[Export("userName")]
		public string UserName
		{
			get { return this.CredentialsConnection.UserName; }
			set { this.Change("UserName", () => this.CredentialsConnection.UserName = value); }
		}
	}

	public partial class DataEntryConnectionModel : ObservableModel
	{
		public DataEntryConnectionModel(DataEntryConnection dataEntryConnection)
		{
			this.dataEntryConnectionField = dataEntryConnection ?? new DataEntryConnection();
		}

		private readonly DataEntryConnection dataEntryConnectionField;

		[Export("CredentialConnectionID")]
		[Export("credentialConnectionID")]
		public string CredentialConnectionID
		{
			get { return this.DataEntryConnection.CredentialConnectionID; }
			set { this.Change("CredentialConnectionID", () => this.DataEntryConnection.CredentialConnectionID = value); }
		}

		[Export("CreditCardExpirationMonth")]
		[Export("creditCardExpirationMonth")]
		public string CreditCardExpirationMonth
		{
			get { return this.DataEntryConnection.CreditCardExpirationMonth; }
			set { this.Change("CreditCardExpirationMonth", () => this.DataEntryConnection.CreditCardExpirationMonth = value); }
		}

		[Export("CreditCardExpirationYear")]
		[Export("creditCardExpirationYear")]
		public string CreditCardExpirationYear
		{
			get { return this.DataEntryConnection.CreditCardExpirationYear; }
			set { this.Change("CreditCardExpirationYear", () => this.DataEntryConnection.CreditCardExpirationYear = value); }
		}

		[Export("CreditCardHideSensitive")]
		[Export("creditCardHideSensitive")]
		public bool CreditCardHideSensitive
		{
			get { return this.DataEntryConnection.CreditCardHideSensitive; }
			set { this.Change("CreditCardHideSensitive", () => this.DataEntryConnection.CreditCardHideSensitive = value); }
		}

		[Export("CreditCardNumber")]
		[Export("creditCardNumber")]
		public string CreditCardNumber
		{
			get { return this.DataEntryConnection.CreditCardNumber; }
			set { this.Change("CreditCardNumber", () => this.DataEntryConnection.CreditCardNumber = value); }
		}

		[Export("CreditCardOwner")]
		[Export("creditCardOwner")]
		public string CreditCardOwner
		{
			get { return this.DataEntryConnection.CreditCardOwner; }
			set { this.Change("CreditCardOwner", () => this.DataEntryConnection.CreditCardOwner = value); }
		}

		[Export("CreditCardPassword")]
		[Export("creditCardPassword")]
		public string CreditCardPassword
		{
			get { return this.DataEntryConnection.CreditCardPassword; }
			set { this.Change("CreditCardPassword", () => this.DataEntryConnection.CreditCardPassword = value); }
		}

		[Export("CreditCardPin")]
		[Export("creditCardPin")]
		public string CreditCardPin
		{
			get { return this.DataEntryConnection.CreditCardPin; }
			set { this.Change("CreditCardPin", () => this.DataEntryConnection.CreditCardPin = value); }
		}

		[Export("CreditCardSecureCode")]
		[Export("creditCardSecureCode")]
		public string CreditCardSecureCode
		{
			get { return this.DataEntryConnection.CreditCardSecureCode; }
			set { this.Change("CreditCardSecureCode", () => this.DataEntryConnection.CreditCardSecureCode = value); }
		}

		[Export("CreditCardSecurity")]
		[Export("creditCardSecurity")]
		public string CreditCardSecurity
		{
			get { return this.DataEntryConnection.CreditCardSecurity; }
			set { this.Change("CreditCardSecurity", () => this.DataEntryConnection.CreditCardSecurity = value); }
		}

		[Export("CreditCardType")]
		[Export("creditCardType")]
		public string CreditCardType
		{
			get { return this.DataEntryConnection.CreditCardType; }
			set { this.Change("CreditCardType", () => this.DataEntryConnection.CreditCardType = value); }
		}

		// The entry keeps only the valid-from date: its month and year are edited as text (the 1st of the month; the other
		// part kept, or January/this year when there is no date yet; a part cleared clears the date).
		[Export("CreditCardValidFromMonth")]
		[Export("creditCardValidFromMonth")]
		public string CreditCardValidFromMonth
		{
			get { return this.DataEntryConnection.CreditCardValidFromDate?.ToString("MM") ?? string.Empty; }
			set { this.SetCreditCardValidFrom(value, this.DataEntryConnection.CreditCardValidFromDate?.Year.ToString() ?? DateTime.Today.Year.ToString()); }
		}

		[Export("CreditCardValidFromYear")]
		[Export("creditCardValidFromYear")]
		public string CreditCardValidFromYear
		{
			get { return this.DataEntryConnection.CreditCardValidFromDate?.ToString("yyyy") ?? string.Empty; }
			set { this.SetCreditCardValidFrom(this.DataEntryConnection.CreditCardValidFromDate?.Month.ToString() ?? "1", value); }
		}

		private void SetCreditCardValidFrom(string month, string year)
		{
			this.Change("CreditCardValidFromMonth", () => this.Change("CreditCardValidFromYear", () =>
			{
				if (string.IsNullOrWhiteSpace(month) || string.IsNullOrWhiteSpace(year))
					this.DataEntryConnection.CreditCardValidFromDate = null;
				else if (int.TryParse(month, out var m) && m >= 1 && m <= 12 && int.TryParse(year, out var y) && y >= 1 && y <= 9999)
					this.DataEntryConnection.CreditCardValidFromDate = new DateTime(y, m, 1);
			}));
		}

		[Export("CreditCardVerifiedBy")]
		[Export("creditCardVerifiedBy")]
		public string CreditCardVerifiedBy
		{
			get { return this.DataEntryConnection.CreditCardVerifiedBy; }
			set { this.Change("CreditCardVerifiedBy", () => this.DataEntryConnection.CreditCardVerifiedBy = value); }
		}

		public DataEntryConnection DataEntryConnection
		{
			get { return this.dataEntryConnectionField; }
		}

		[Export("Domain")]
		[Export("domain")]
		public string Domain
		{
			get { return this.DataEntryConnection.Domain; }
			set { this.Change("Domain", () => this.DataEntryConnection.Domain = value); }
		}

		[Export("DomainHtmlElementName")]
		[Export("domainHtmlElementName")]
		public string DomainHtmlElementName
		{
			get { return this.DataEntryConnection.DomainHtmlElementName; }
			set { this.Change("DomainHtmlElementName", () => this.DataEntryConnection.DomainHtmlElementName = value); }
		}

		[Export("EnableWebBrowserExtension")]
		[Export("enableWebBrowserExtension")]
		public bool EnableWebBrowserExtension
		{
			get { return this.DataEntryConnection.EnableWebBrowserExtension; }
			set { this.Change("EnableWebBrowserExtension", () => this.DataEntryConnection.EnableWebBrowserExtension = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.DataEntryConnection.Password; }
			set { this.Change("Password", () => this.DataEntryConnection.Password = value); }
		}

		/// <summary>The password, under the key the credential data entry editor binds its password field to.</summary>
		[Export("ConnectionPassword")]
		public string ConnectionPassword
		{
			get { return this.DataEntryConnection.Password; }
			set { this.Change("ConnectionPassword", () => this.DataEntryConnection.Password = value); }
		}

		/// <summary>Whether the credential is also used in the web browser: the data entry holds the Browser kind (after its
		/// own kind, which a data entry with none takes first: the kind it is edited as).</summary>
		[Export("Browser")]
		public bool Browser
		{
			get { return this.DataEntryConnection.HasType(DataEntryConnectionType.Browser); }
			set
			{
				this.Change("Browser", () =>
				{
					this.DataEntryConnection.ConnectionTypes.RemoveAll(t => t.DataEntryConnectionType == DataEntryConnectionType.Browser);
					if (value && this.DataEntryConnection.ConnectionTypes.Count == 0)
						this.DataEntryConnection.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = this.DataEntryConnection.CommonConnectionType() });
					if (value)
						this.DataEntryConnection.ConnectionTypes.Add(new DataEntryConnectionTypeInfo { DataEntryConnectionType = DataEntryConnectionType.Browser });
				});
			}
		}

		[Export("PasswordHtmlElementName")]
		[Export("passwordHtmlElementName")]
		public string PasswordHtmlElementName
		{
			get { return this.DataEntryConnection.PasswordHtmlElementName; }
			set { this.Change("PasswordHtmlElementName", () => this.DataEntryConnection.PasswordHtmlElementName = value); }
		}

		[Export("SecureNoteIsProtected")]
		[Export("secureNoteIsProtected")]
		public bool SecureNoteIsProtected
		{
			get { return this.DataEntryConnection.SecureNoteIsProtected; }
			set { this.Change("SecureNoteIsProtected", () => this.DataEntryConnection.SecureNoteIsProtected = value); }
		}

		[Export("SecureNoteRtf")]
		[Export("secureNoteRtf")]
		public string SecureNoteRtf
		{
			get { return this.DataEntryConnection.SecureNoteRtf; }
			set { this.Change("SecureNoteRtf", () => this.DataEntryConnection.SecureNoteRtf = value); }
		}

		[Export("SoftwareSerials")]
		[Export("softwareSerials")]
		public string SoftwareSerials
		{
			get { return this.DataEntryConnection.SoftwareSerials; }
			set { this.Change("SoftwareSerials", () => this.DataEntryConnection.SoftwareSerials = value); }
		}

		[Export("SubmitHtmlElementName")]
		[Export("submitHtmlElementName")]
		public string SubmitHtmlElementName
		{
			get { return this.DataEntryConnection.SubmitHtmlElementName; }
			set { this.Change("SubmitHtmlElementName", () => this.DataEntryConnection.SubmitHtmlElementName = value); }
		}

		[Export("Url")]
		[Export("url")]
		public string Url
		{
			get { return this.DataEntryConnection.Url; }
			set { this.Change("Url", () => this.DataEntryConnection.Url = value); }
		}

		[Export("Urls")]
		[Export("urls")]
		public string Urls
		{
			get { return this.DataEntryConnection.Urls; }
			set { this.Change("Urls", () => this.DataEntryConnection.Urls = value); }
		}

		[Export("UseCredentialRepository")]
		[Export("useCredentialRepository")]
		public bool UseCredentialRepository
		{
			get { return this.DataEntryConnection.UseCredentialRepository; }
			set { this.Change("UseCredentialRepository", () => this.DataEntryConnection.UseCredentialRepository = value); }
		}

		[Export("UserName")]
		[Export("userName")]
		public string UserName
		{
			get { return this.DataEntryConnection.UserName; }
			set { this.Change("UserName", () => this.DataEntryConnection.UserName = value); }
		}

		[Export("UsernameHtmlElementName")]
		[Export("usernameHtmlElementName")]
		public string UsernameHtmlElementName
		{
			get { return this.DataEntryConnection.UsernameHtmlElementName; }
			set { this.Change("UsernameHtmlElementName", () => this.DataEntryConnection.UsernameHtmlElementName = value); }
		}

		[Export("WalletDriverLicense")]
		[Export("walletDriverLicense")]
		public string WalletDriverLicense
		{
			get { return this.DataEntryConnection.WalletDriverLicense; }
			set { this.Change("WalletDriverLicense", () => this.DataEntryConnection.WalletDriverLicense = value); }
		}

		[Export("WalletMembership")]
		[Export("walletMembership")]
		public string WalletMembership
		{
			get { return this.DataEntryConnection.WalletMembership; }
			set { this.Change("WalletMembership", () => this.DataEntryConnection.WalletMembership = value); }
		}

		[Export("WalletSocialSecurityNumber")]
		[Export("walletSocialSecurityNumber")]
		public string WalletSocialSecurityNumber
		{
			get { return this.DataEntryConnection.WalletSocialSecurityNumber; }
			set { this.Change("WalletSocialSecurityNumber", () => this.DataEntryConnection.WalletSocialSecurityNumber = value); }
		}

		[Export("WalletType")]
		[Export("walletType")]
		public EnumValueModel WalletType
		{
			get { return new EnumValueModel(this.DataEntryConnection.WalletType); }

			set
			{
				if (value != null)
					this.Change("WalletType", () => this.DataEntryConnection.WalletType = (DataEntryWalletType)value.Value);
			}
		}

		[Export("WebDomain")]
		[Export("webDomain")]
		public string WebDomain
		{
			get { return this.DataEntryConnection.WebDomain; }
			set { this.Change("WebDomain", () => this.DataEntryConnection.WebDomain = value); }
		}

		[Export("WebDomainHtmlElementName")]
		[Export("webDomainHtmlElementName")]
		public string WebDomainHtmlElementName
		{
			get { return this.DataEntryConnection.WebDomainHtmlElementName; }
			set { this.Change("WebDomainHtmlElementName", () => this.DataEntryConnection.WebDomainHtmlElementName = value); }
		}

		[Export("WebEnableWebBrowserExtension")]
		[Export("webEnableWebBrowserExtension")]
		public bool WebEnableWebBrowserExtension
		{
			get { return this.DataEntryConnection.WebEnableWebBrowserExtension; }
			set { this.Change("WebEnableWebBrowserExtension", () => this.DataEntryConnection.WebEnableWebBrowserExtension = value); }
		}

		[Export("WebFormIdHtmlElementName")]
		[Export("webFormIdHtmlElementName")]
		public string WebFormIdHtmlElementName
		{
			get { return this.DataEntryConnection.WebFormIdHtmlElementName; }
			set { this.Change("WebFormIdHtmlElementName", () => this.DataEntryConnection.WebFormIdHtmlElementName = value); }
		}

		[Export("WebOTPHtmlElementName")]
		[Export("webOTPHtmlElementName")]
		public string WebOTPHtmlElementName
		{
			get { return this.DataEntryConnection.WebOTPHtmlElementName; }
			set { this.Change("WebOTPHtmlElementName", () => this.DataEntryConnection.WebOTPHtmlElementName = value); }
		}

		[Export("WebOTPKey")]
		[Export("webOTPKey")]
		public string WebOTPKey
		{
			get { return this.DataEntryConnection.WebOTPKey; }
			set { this.Change("WebOTPKey", () => this.DataEntryConnection.WebOTPKey = value); }
		}

		[Export("WebOTPTimeStep")]
		[Export("webOTPTimeStep")]
		public string WebOTPTimeStep
		{
			get { return this.DataEntryConnection.WebOTPTimeStep; }
			set { this.Change("WebOTPTimeStep", () => this.DataEntryConnection.WebOTPTimeStep = value); }
		}

		[Export("WebPassword")]
		[Export("webPassword")]
		public string WebPassword
		{
			get { return this.DataEntryConnection.WebPassword; }
			set { this.Change("WebPassword", () => this.DataEntryConnection.WebPassword = value); }
		}

		[Export("WebPasswordHtmlElementName")]
		[Export("webPasswordHtmlElementName")]
		public string WebPasswordHtmlElementName
		{
			get { return this.DataEntryConnection.WebPasswordHtmlElementName; }
			set { this.Change("WebPasswordHtmlElementName", () => this.DataEntryConnection.WebPasswordHtmlElementName = value); }
		}

		[Export("WebSubmitHtmlElementName")]
		[Export("webSubmitHtmlElementName")]
		public string WebSubmitHtmlElementName
		{
			get { return this.DataEntryConnection.WebSubmitHtmlElementName; }
			set { this.Change("WebSubmitHtmlElementName", () => this.DataEntryConnection.WebSubmitHtmlElementName = value); }
		}

		[Export("WebUserName")]
		[Export("webUserName")]
		public string WebUserName
		{
			get { return this.DataEntryConnection.WebUserName; }
			set { this.Change("WebUserName", () => this.DataEntryConnection.WebUserName = value); }
		}

		[Export("WebUsernameHtmlElementName")]
		[Export("webUsernameHtmlElementName")]
		public string WebUsernameHtmlElementName
		{
			get { return this.DataEntryConnection.WebUsernameHtmlElementName; }
			set { this.Change("WebUsernameHtmlElementName", () => this.DataEntryConnection.WebUsernameHtmlElementName = value); }
		}
	}

	public partial class DocumentConnectionModel : ObservableModel
	{
		public DocumentConnectionModel(DocumentConnection documentConnection)
		{
			this.documentConnectionField = documentConnection ?? new DocumentConnection();
		}

		private readonly DocumentConnection documentConnectionField;

		[Export("ConnectionSubType")]
		[Export("connectionSubType")]
		public string ConnectionSubType
		{
			get { return this.DocumentConnection.ConnectionSubType; }
			set { this.Change("ConnectionSubType", () => this.DocumentConnection.ConnectionSubType = value); }
		}

		[Export("Data")]
		[Export("data")]
		public byte[] Data
		{
			get { return this.DocumentConnection.Data; }
			set { this.Change("Data", () => this.DocumentConnection.Data = value); }
		}

		public DocumentConnection DocumentConnection
		{
			get { return this.documentConnectionField; }
		}

		[Export("DocumentDataMode")]
		[Export("documentDataMode")]
		public DocumentDataMode DocumentDataMode
		{
			get { return this.DocumentConnection.DocumentDataMode; }
			set { this.Change("DocumentDataMode", () => this.DocumentConnection.DocumentDataMode = value); }
		}

		[Export("DocumentType")]
		[Export("documentType")]
		public DocumentConnectionType DocumentType
		{
			get { return this.DocumentConnection.DocumentType; }
			set { this.Change("DocumentType", () => this.DocumentConnection.DocumentType = value); }
		}

		[Export("EmbeddedDataID")]
		[Export("embeddedDataID")]
		public string EmbeddedDataID
		{
			get { return this.DocumentConnection.EmbeddedDataID; }
			set { this.Change("EmbeddedDataID", () => this.DocumentConnection.EmbeddedDataID = value); }
		}

		[Export("Filename")]
		[Export("filename")]
		public string Filename
		{
			get { return this.DocumentConnection.Filename; }
			set { this.Change("Filename", () => this.DocumentConnection.Filename = value); }
		}

		[Export("Size")]
		[Export("size")]
		public long Size
		{
			get { return this.DocumentConnection.Size; }
			set { this.Change("Size", () => this.DocumentConnection.Size = value); }
		}
	}

	public partial class FtpConnectionModel : ObservableModel
	{
		public FtpConnectionModel(FtpConnection ftpConnection)
		{
			this.ftpConnectionField = ftpConnection ?? new FtpConnection();
		}

		private readonly FtpConnection ftpConnectionField;

		[Export("Application")]
		[Export("application")]
		public FtpApplication Application
		{
			get { return this.FtpConnection.Application; }
			set { this.Change("Application", () => this.FtpConnection.Application = value); }
		}

		public FtpConnection FtpConnection
		{
			get { return this.ftpConnectionField; }
		}

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.FtpConnection.Host; }
			set { this.Change("Host", () => this.FtpConnection.Host = value); }
		}

		[Export("PassiveMode")]
		[Export("passiveMode")]
		public bool PassiveMode
		{
			get { return this.FtpConnection.PassiveMode; }
			set { this.Change("PassiveMode", () => this.FtpConnection.PassiveMode = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.FtpConnection.Password; }
			set { this.Change("Password", () => this.FtpConnection.Password = value); }
		}

		[Export("Port")]
		[Export("port")]
		public int Port
		{
			get { return this.FtpConnection.Port; }
			set { this.Change("Port", () => this.FtpConnection.Port = value); }
		}

		[Export("SelectedApplication")]
		[Export("selectedApplication")]
		public EnumValueModel SelectedApplication
		{
			get { return new EnumValueModel(this.Application); }
			set { this.Change("SelectedApplication", () => this.Application = value != null ? (FtpApplication)value.EnumValue : FtpApplication.Default); }
		}

		[Export("UserName")]
		[Export("userName")]
		public string UserName
		{
			get { return this.FtpConnection.UserName; }
			set { this.Change("UserName", () => this.FtpConnection.UserName = value); }
		}
	}

	public partial class GoogleDriveConnectionModel : ObservableModel
	{
		public GoogleDriveConnectionModel(GoogleDriveConnection googleDriveConnection)
		{
			this.googleDriveConnectionField = googleDriveConnection ?? new GoogleDriveConnection();
		}

		private readonly GoogleDriveConnection googleDriveConnectionField;

		public GoogleDriveConnection GoogleDriveConnection
		{
			get { return this.googleDriveConnectionField; }
		}

		[Export("LogPath")]
		[Export("logPath")]
		public string LogPath
		{
			get { return this.GoogleDriveConnection.LogPath; }
			set { this.Change("LogPath", () => this.GoogleDriveConnection.LogPath = value); }
		}

		[Export("LogToFile")]
		[Export("logToFile")]
		public bool LogToFile
		{
			get { return this.GoogleDriveConnection.LogToFile; }
			set { this.Change("LogToFile", () => this.GoogleDriveConnection.LogToFile = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.GoogleDriveConnection.Password; }
			set { this.Change("Password", () => this.GoogleDriveConnection.Password = value); }
		}

		[Export("ProxyHost")]
		[Export("proxyHost")]
		public string ProxyHost
		{
			get { return this.GoogleDriveConnection.ProxyHost; }
			set { this.Change("ProxyHost", () => this.GoogleDriveConnection.ProxyHost = value); }
		}

		[Export("ProxyPassword")]
		[Export("proxyPassword")]
		public string ProxyPassword
		{
			get { return this.GoogleDriveConnection.ProxyPassword; }
			set { this.Change("ProxyPassword", () => this.GoogleDriveConnection.ProxyPassword = value); }
		}

		[Export("ProxyPort")]
		[Export("proxyPort")]
		public int ProxyPort
		{
			get { return this.GoogleDriveConnection.ProxyPort; }
			set { this.Change("ProxyPort", () => this.GoogleDriveConnection.ProxyPort = value); }
		}

		[Export("ProxyUserName")]
		[Export("proxyUserName")]
		public string ProxyUserName
		{
			get { return this.GoogleDriveConnection.ProxyUserName; }
			set { this.Change("ProxyUserName", () => this.GoogleDriveConnection.ProxyUserName = value); }
		}

		[Export("RefreshToken")]
		[Export("refreshToken")]
		public string RefreshToken
		{
			get { return this.GoogleDriveConnection.RefreshToken; }
			set { this.Change("RefreshToken", () => this.GoogleDriveConnection.RefreshToken = value); }
		}

		[Export("UseProxy")]
		[Export("useProxy")]
		public bool UseProxy
		{
			get { return this.GoogleDriveConnection.UseProxy; }
			set { this.Change("UseProxy", () => this.GoogleDriveConnection.UseProxy = value); }
		}

		[Export("UserName")]
		[Export("userName")]
		public string UserName
		{
			get { return this.GoogleDriveConnection.UserName; }
			set { this.Change("UserName", () => this.GoogleDriveConnection.UserName = value); }
		}
	}

	public partial class GroupDetailsConnectionModel : ObservableModel
	{
		public GroupDetailsConnectionModel(GroupDetailsConnection groupDetailsConnection)
		{
			this.groupDetailsConnectionField = groupDetailsConnection ?? new GroupDetailsConnection();
		}

		private readonly GroupDetailsConnection groupDetailsConnectionField;

		[Export("ConnectionSubType")]
		[Export("connectionSubType")]
		public string ConnectionSubType
		{
			get { return this.GroupDetailsConnection.ConnectionSubType; }
			set { this.Change("ConnectionSubType", () => this.GroupDetailsConnection.ConnectionSubType = value); }
		}

		public GroupDetailsConnection GroupDetailsConnection
		{
			get { return this.groupDetailsConnectionField; }
		}

		[Export("GroupType")]
		[Export("groupType")]
		public GroupConnectionType GroupType
		{
			get { return this.GroupDetailsConnection.GroupType; }
			set { this.Change("GroupType", () => this.GroupDetailsConnection.GroupType = value); }
		}
	}

	public partial class HyperVConnectionModel : ObservableModel
	{
		public HyperVConnectionModel(HyperVConnection hyperVConnection)
		{
			this.hyperVConnectionField = hyperVConnection ?? new HyperVConnection();
		}

		private readonly HyperVConnection hyperVConnectionField;

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.HyperVConnection.Host; }
			set { this.Change("Host", () => this.HyperVConnection.Host = value); }
		}

		public HyperVConnection HyperVConnection
		{
			get { return this.hyperVConnectionField; }
		}

		[Export("MachineID")]
		[Export("machineID")]
		public string MachineID
		{
			get { return this.HyperVConnection.MachineID; }
			set { this.Change("MachineID", () => this.HyperVConnection.MachineID = value); }
		}

		[Export("MachineName")]
		[Export("machineName")]
		public string MachineName
		{
			get { return this.HyperVConnection.MachineName; }
			set { this.Change("MachineName", () => this.HyperVConnection.MachineName = value); }
		}
	}

	public partial class IDracConnectionModel : ObservableModel
	{
		public IDracConnectionModel(IDracConnection iDracConnection)
		{
			this.iDracConnectionField = iDracConnection ?? new IDracConnection();
		}

		private readonly IDracConnection iDracConnectionField;

		[Export("AutoFillLogin")]
		[Export("autoFillLogin")]
		public bool AutoFillLogin
		{
			get { return this.IDracConnection.AutoFillLogin; }
			set { this.Change("AutoFillLogin", () => this.IDracConnection.AutoFillLogin = value); }
		}

		[Export("AutoSubmit")]
		[Export("autoSubmit")]
		public bool AutoSubmit
		{
			get { return this.IDracConnection.AutoSubmit; }
			set { this.Change("AutoSubmit", () => this.IDracConnection.AutoSubmit = value); }
		}

		public IDracConnection IDracConnection
		{
			get { return this.iDracConnectionField; }
		}
	}

	public partial class ITermConnectionModel : ObservableModel
	{
		public ITermConnectionModel(ITermConnection iTermConnection)
		{
			this.iTermConnectionField = iTermConnection ?? new ITermConnection();
		}

		private readonly ITermConnection iTermConnectionField;

		public ITermConnection ITermConnection
		{
			get { return this.iTermConnectionField; }
		}

		[Export("PortForwardings")]
		[Export("portForwardings")]
		public string[] PortForwardings
		{
			get { return this.ITermConnection.PortForwardings; }
			set { this.Change("PortForwardings", () => this.ITermConnection.PortForwardings = value); }
		}
	}

	public partial class InventoryReportConnectionModel : ObservableModel
	{
		public InventoryReportConnectionModel(InventoryReportConnection inventoryReportConnection)
		{
			this.inventoryReportConnectionField = inventoryReportConnection ?? new InventoryReportConnection();
		}

		private readonly InventoryReportConnection inventoryReportConnectionField;

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.InventoryReportConnection.Host; }
			set { this.Change("Host", () => this.InventoryReportConnection.Host = value); }
		}

		public InventoryReportConnection InventoryReportConnection
		{
			get { return this.inventoryReportConnectionField; }
		}

		[Export("ShowLocalAccounts")]
		[Export("showLocalAccounts")]
		public bool ShowLocalAccounts
		{
			get { return this.InventoryReportConnection.ShowLocalAccounts; }
			set { this.Change("ShowLocalAccounts", () => this.InventoryReportConnection.ShowLocalAccounts = value); }
		}

		[Export("ShowLogicalDrives")]
		[Export("showLogicalDrives")]
		public bool ShowLogicalDrives
		{
			get { return this.InventoryReportConnection.ShowLogicalDrives; }
			set { this.Change("ShowLogicalDrives", () => this.InventoryReportConnection.ShowLogicalDrives = value); }
		}

		[Export("ShowNetworkAdapters")]
		[Export("showNetworkAdapters")]
		public bool ShowNetworkAdapters
		{
			get { return this.InventoryReportConnection.ShowNetworkAdapters; }
			set { this.Change("ShowNetworkAdapters", () => this.InventoryReportConnection.ShowNetworkAdapters = value); }
		}

		[Export("ShowProducts")]
		[Export("showProducts")]
		public bool ShowProducts
		{
			get { return this.InventoryReportConnection.ShowProducts; }
			set { this.Change("ShowProducts", () => this.InventoryReportConnection.ShowProducts = value); }
		}

		[Export("ShowSystemInformations")]
		[Export("showSystemInformations")]
		public bool ShowSystemInformations
		{
			get { return this.InventoryReportConnection.ShowSystemInformations; }
			set { this.Change("ShowSystemInformations", () => this.InventoryReportConnection.ShowSystemInformations = value); }
		}

		[Export("ShowWindowsHotFixs")]
		[Export("showWindowsHotFixs")]
		public bool ShowWindowsHotFixs
		{
			get { return this.InventoryReportConnection.ShowWindowsHotFixs; }
			set { this.Change("ShowWindowsHotFixs", () => this.InventoryReportConnection.ShowWindowsHotFixs = value); }
		}
	}

	public partial class JumpConnectionModel : ObservableModel
	{
		public JumpConnectionModel(JumpConnection jumpConnection)
		{
			this.jumpConnectionField = jumpConnection ?? new JumpConnection();
		}

		private readonly JumpConnection jumpConnectionField;

		public JumpConnection JumpConnection
		{
			get { return this.jumpConnectionField; }
		}
	}

	public partial class JumpDesktopConnectionModel : ObservableModel
	{
		public JumpDesktopConnectionModel(JumpDesktopConnection jumpDesktopConnection)
		{
			this.jumpDesktopConnectionField = jumpDesktopConnection ?? new JumpDesktopConnection();
		}

		private readonly JumpDesktopConnection jumpDesktopConnectionField;

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.JumpDesktopConnection.Host; }
			set { this.Change("Host", () => this.JumpDesktopConnection.Host = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.JumpDesktopConnection.Password; }
			set { this.Change("Password", () => this.JumpDesktopConnection.Password = value); }
		}

		[Export("Port")]
		[Export("port")]
		public int Port
		{
			get { return this.JumpDesktopConnection.Port; }
			set { this.Change("Port", () => this.JumpDesktopConnection.Port = value); }
		}

		public JumpDesktopConnection JumpDesktopConnection
		{
			get { return this.jumpDesktopConnectionField; }
		}
	}

	public partial class ProxyServerConnectionModel : ObservableModel
	{
		public ProxyServerConnectionModel(ProxyServerConnection proxyServerConnection)
		{
			this.proxyServerConnectionField = proxyServerConnection ?? new ProxyServerConnection();
		}

		private readonly ProxyServerConnection proxyServerConnectionField;

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.ProxyServerConnection.Host; }
			set { this.Change("Host", () => this.ProxyServerConnection.Host = value); }
		}

		[Export("Port")]
		[Export("port")]
		public int Port
		{
			get { return this.ProxyServerConnection.Port; }
			set { this.Change("Port", () => this.ProxyServerConnection.Port = value); }
		}

		public ProxyServerConnection ProxyServerConnection
		{
			get { return this.proxyServerConnectionField; }
		}
	}

	public partial class ProxyTunnelConnectionModel : ObservableModel
	{
		public ProxyTunnelConnectionModel(ProxyTunnelConnection proxyTunnelConnection)
		{
			this.proxyTunnelConnectionField = proxyTunnelConnection ?? new ProxyTunnelConnection();
		}

		private readonly ProxyTunnelConnection proxyTunnelConnectionField;

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.ProxyTunnelConnection.Host; }
			set { this.Change("Host", () => this.ProxyTunnelConnection.Host = value); }
		}

		[Export("LocalHost")]
		[Export("localHost")]
		public string LocalHost
		{
			get { return this.ProxyTunnelConnection.LocalHost; }
			set { this.Change("LocalHost", () => this.ProxyTunnelConnection.LocalHost = value); }
		}

		[Export("LocalPort")]
		[Export("localPort")]
		public int LocalPort
		{
			get { return this.ProxyTunnelConnection.LocalPort; }
			set { this.Change("LocalPort", () => this.ProxyTunnelConnection.LocalPort = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.ProxyTunnelConnection.Password; }
			set { this.Change("Password", () => this.ProxyTunnelConnection.Password = value); }
		}

		[Export("Port")]
		[Export("port")]
		public int Port
		{
			get { return this.ProxyTunnelConnection.Port; }
			set { this.Change("Port", () => this.ProxyTunnelConnection.Port = value); }
		}

		[Export("ProxyHost")]
		[Export("proxyHost")]
		public string ProxyHost
		{
			get { return this.ProxyTunnelConnection.ProxyHost; }
			set { this.Change("ProxyHost", () => this.ProxyTunnelConnection.ProxyHost = value); }
		}

		[Export("ProxyPort")]
		[Export("proxyPort")]
		public int ProxyPort
		{
			get { return this.ProxyTunnelConnection.ProxyPort; }
			set { this.Change("ProxyPort", () => this.ProxyTunnelConnection.ProxyPort = value); }
		}

		public ProxyTunnelConnection ProxyTunnelConnection
		{
			get { return this.proxyTunnelConnectionField; }
		}

		[Export("Username")]
		[Export("username")]
		public string Username
		{
			get { return this.ProxyTunnelConnection.Username; }
			set { this.Change("Username", () => this.ProxyTunnelConnection.Username = value); }
		}
	}

	public partial class ScreenConnectConnectionModel : ObservableModel
	{
		public ScreenConnectConnectionModel(ScreenConnectConnection screenConnectConnection)
		{
			this.screenConnectConnectionField = screenConnectConnection ?? new ScreenConnectConnection();
		}

		private readonly ScreenConnectConnection screenConnectConnectionField;

		[Export("AlwaysAskForPassword")]
		[Export("alwaysAskForPassword")]
		public bool AlwaysAskForPassword
		{
			get { return this.ScreenConnectConnection.AlwaysAskForPassword; }
			set { this.Change("AlwaysAskForPassword", () => this.ScreenConnectConnection.AlwaysAskForPassword = value); }
		}

		[Export("AlwaysAskForSession")]
		[Export("alwaysAskForSession")]
		public bool AlwaysAskForSession
		{
			get { return this.ScreenConnectConnection.AlwaysAskForSession; }
			set { this.Change("AlwaysAskForSession", () => this.ScreenConnectConnection.AlwaysAskForSession = value); }
		}

		[Export("AutoCreateSession")]
		[Export("autoCreateSession")]
		public bool AutoCreateSession
		{
			get { return this.ScreenConnectConnection.AutoCreateSession; }
			set { this.Change("AutoCreateSession", () => this.ScreenConnectConnection.AutoCreateSession = value); }
		}

		[Export("GroupFilter")]
		[Export("groupFilter")]
		public string GroupFilter
		{
			get { return this.ScreenConnectConnection.GroupFilter; }
			set { this.Change("GroupFilter", () => this.ScreenConnectConnection.GroupFilter = value); }
		}

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.ScreenConnectConnection.Host; }
			set { this.Change("Host", () => this.ScreenConnectConnection.Host = value); }
		}

		[Export("InvitationEmail")]
		[Export("invitationEmail")]
		public string InvitationEmail
		{
			get { return this.ScreenConnectConnection.InvitationEmail; }
			set { this.Change("InvitationEmail", () => this.ScreenConnectConnection.InvitationEmail = value); }
		}

		[Export("InvitationEmailFormatted")]
		[Export("invitationEmailFormatted")]
		public string InvitationEmailFormatted
		{
			get { return this.ScreenConnectConnection.InvitationEmailFormatted; }
			set { this.Change("InvitationEmailFormatted", () => this.ScreenConnectConnection.InvitationEmailFormatted = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.ScreenConnectConnection.Password; }
			set { this.Change("Password", () => this.ScreenConnectConnection.Password = value); }
		}

		public ScreenConnectConnection ScreenConnectConnection
		{
			get { return this.screenConnectConnectionField; }
		}

		[Export("SecureCode")]
		[Export("secureCode")]
		public string SecureCode
		{
			get { return this.ScreenConnectConnection.SecureCode; }
			set { this.Change("SecureCode", () => this.ScreenConnectConnection.SecureCode = value); }
		}

		[Export("SessionMachineName")]
		[Export("sessionMachineName")]
		public string SessionMachineName
		{
			get { return this.ScreenConnectConnection.SessionMachineName; }
			set { this.Change("SessionMachineName", () => this.ScreenConnectConnection.SessionMachineName = value); }
		}

		[Export("SessionNameAsFilter")]
		[Export("sessionNameAsFilter")]
		public bool SessionNameAsFilter
		{
			get { return this.ScreenConnectConnection.SessionNameAsFilter; }
			set { this.Change("SessionNameAsFilter", () => this.ScreenConnectConnection.SessionNameAsFilter = value); }
		}

		[Export("UseOneTimePassword")]
		[Export("useOneTimePassword")]
		public string UseOneTimePassword
		{
			get { return this.ScreenConnectConnection.UseOneTimePassword; }
			set { this.Change("UseOneTimePassword", () => this.ScreenConnectConnection.UseOneTimePassword = value); }
		}

		[Export("UserName")]
		[Export("userName")]
		public string UserName
		{
			get { return this.ScreenConnectConnection.UserName; }
			set { this.Change("UserName", () => this.ScreenConnectConnection.UserName = value); }
		}
	}

	public partial class SecurityConnectionModel : ObservableModel
	{
		public SecurityConnectionModel(SecurityConnection securityConnection)
		{
			this.securityConnectionField = securityConnection ?? new SecurityConnection();
		}

		private readonly SecurityConnection securityConnectionField;

		[Export("PasswordComplexityId")]
		[Export("passwordComplexityId")]
		public string PasswordComplexityId
		{
			get { return this.SecurityConnection.PasswordComplexityId; }
			set { this.Change("PasswordComplexityId", () => this.SecurityConnection.PasswordComplexityId = value); }
		}

		public SecurityConnection SecurityConnection
		{
			get { return this.securityConnectionField; }
		}
	}

	public partial class SkyDriveConnectionModel : ObservableModel
	{
		public SkyDriveConnectionModel(SkyDriveConnection skyDriveConnection)
		{
			this.skyDriveConnectionField = skyDriveConnection ?? new SkyDriveConnection();
		}

		private readonly SkyDriveConnection skyDriveConnectionField;

		[Export("AlwaysAskForPassword")]
		[Export("alwaysAskForPassword")]
		public string AlwaysAskForPassword
		{
			get { return this.SkyDriveConnection.AlwaysAskForPassword; }
			set { this.Change("AlwaysAskForPassword", () => this.SkyDriveConnection.AlwaysAskForPassword = value); }
		}

		[Export("AutoAcceptAPIPermissions")]
		[Export("autoAcceptAPIPermissions")]
		public string AutoAcceptAPIPermissions
		{
			get { return this.SkyDriveConnection.AutoAcceptAPIPermissions; }
			set { this.Change("AutoAcceptAPIPermissions", () => this.SkyDriveConnection.AutoAcceptAPIPermissions = value); }
		}

		[Export("ForBusinessClientID")]
		[Export("forBusinessClientID")]
		public string ForBusinessClientID
		{
			get { return this.SkyDriveConnection.ForBusinessClientID; }
			set { this.Change("ForBusinessClientID", () => this.SkyDriveConnection.ForBusinessClientID = value); }
		}

		[Export("ForBusinessSecretID")]
		[Export("forBusinessSecretID")]
		public string ForBusinessSecretID
		{
			get { return this.SkyDriveConnection.ForBusinessSecretID; }
			set { this.Change("ForBusinessSecretID", () => this.SkyDriveConnection.ForBusinessSecretID = value); }
		}

		[Export("LiveID")]
		[Export("liveID")]
		public string LiveID
		{
			get { return this.SkyDriveConnection.LiveID; }
			set { this.Change("LiveID", () => this.SkyDriveConnection.LiveID = value); }
		}

		[Export("LocalPath")]
		[Export("localPath")]
		public string LocalPath
		{
			get { return this.SkyDriveConnection.LocalPath; }
			set { this.Change("LocalPath", () => this.SkyDriveConnection.LocalPath = value); }
		}

		[Export("MacroDelay")]
		[Export("macroDelay")]
		public string MacroDelay
		{
			get { return this.SkyDriveConnection.MacroDelay; }
			set { this.Change("MacroDelay", () => this.SkyDriveConnection.MacroDelay = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.SkyDriveConnection.Password; }
			set { this.Change("Password", () => this.SkyDriveConnection.Password = value); }
		}

		[Export("RefreshToken")]
		[Export("refreshToken")]
		public string RefreshToken
		{
			get { return this.SkyDriveConnection.RefreshToken; }
			set { this.Change("RefreshToken", () => this.SkyDriveConnection.RefreshToken = value); }
		}

		public SkyDriveConnection SkyDriveConnection
		{
			get { return this.skyDriveConnectionField; }
		}
	}

	public partial class TerminalConnectionModel : ObservableModel
	{
		public TerminalConnectionModel(TerminalConnection terminalConnection)
		{
			this.terminalConnectionField = terminalConnection ?? new TerminalConnection();
		}

		private readonly TerminalConnection terminalConnectionField;

		[Export("AlwaysAskForPassword")]
		[Export("alwaysAskForPassword")]
		public bool AlwaysAskForPassword
		{
			get { return this.TerminalConnection.AlwaysAskForPassword; }
			set { this.Change("AlwaysAskForPassword", () => this.TerminalConnection.AlwaysAskForPassword = value); }
		}

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.TerminalConnection.Host; }
			set { this.Change("Host", () => this.TerminalConnection.Host = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.TerminalConnection.Password; }
			set { this.Change("Password", () => this.TerminalConnection.Password = value); }
		}

		/// <summary>The port of the host (the port field's value).</summary>
		[Export("Port")]
		[Export("port")]
		public int Port
		{
			get { return this.TerminalConnection.HostPort; }
			set { this.Change("Port", () => this.TerminalConnection.HostPort = value); }
		}

		[Export("ProxyPassword")]
		[Export("proxyPassword")]
		public string ProxyPassword
		{
			get { return this.TerminalConnection.ProxyPassword; }
			set { this.Change("ProxyPassword", () => this.TerminalConnection.ProxyPassword = value); }
		}

		/// <summary>The port of the proxy (the proxy port field's value).</summary>
		[Export("ProxyPort")]
		[Export("proxyPort")]
		public int ProxyPort
		{
			get { return this.TerminalConnection.ProxyHostPort; }
			set { this.Change("ProxyPort", () => this.TerminalConnection.ProxyHostPort = value); }
		}

		[Export("UseSharedPassword")]
		[Export("useSharedPassword")]
		public bool UseSharedPassword
		{
			get { return this.TerminalConnection.UseSharedPassword; }
			set { this.Change("UseSharedPassword", () => this.TerminalConnection.UseSharedPassword = value); }
		}

		[Export("ProxyType")]
		[Export("proxyType")]
		public EnumValueModel ProxyType
		{
			get { return new EnumValueModel(this.TerminalConnection.ProxyType); }
			set
			{
				if (value != null)
				{
					this.Change("ProxyType", () => this.TerminalConnection.ProxyType = (TelnetTerminalProxyType)value.Value);
				}
			}
		}

		[Export("Username")]
		[Export("username")]
		public string Username
		{
			get { return this.TerminalConnection.Username; }
			set { this.Change("Username", () => this.TerminalConnection.Username = value); }
		}

		public TerminalConnection TerminalConnection
		{
			get { return this.terminalConnectionField; }
		}
	}

	public partial class VNCConnectionModel : ObservableModel
	{
		public VNCConnectionModel(VNCConnection vncConnection)
		{
			this.vncConnectionField = vncConnection ?? new VNCConnection();
		}

		private readonly VNCConnection vncConnectionField;

		[Export("CustomCompressionLevel")]
		[Export("customCompressionLevel")]
		public int CustomCompressionLevel
		{
			get { return this.VNCConnection.CustomCompressionLevel; }
			set { this.Change("CustomCompressionLevel", () => this.VNCConnection.CustomCompressionLevel = value); }
		}

		[Export("Host")]
		[Export("host")]
		public string Host
		{
			get { return this.VNCConnection.Host; }
			set { this.Change("Host", () => this.VNCConnection.Host = value); }
		}

		[Export("JPEGCompressionLevel")]
		[Export("jPEGCompressionLevel")]
		public int JPEGCompressionLevel
		{
			get { return this.VNCConnection.JPEGCompressionLevel; }
			set { this.Change("JPEGCompressionLevel", () => this.VNCConnection.JPEGCompressionLevel = value); }
		}

		[Export("MsPassword")]
		[Export("msPassword")]
		public string MsPassword
		{
			get { return this.VNCConnection.MsPassword; }
			set { this.Change("MsPassword", () => this.VNCConnection.MsPassword = value); }
		}

		[Export("MsUser")]
		[Export("msUser")]
		public string MsUser
		{
			get { return this.VNCConnection.MsUser; }
			set { this.Change("MsUser", () => this.VNCConnection.MsUser = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.VNCConnection.Password; }
			set { this.Change("Password", () => this.VNCConnection.Password = value); }
		}

		[Export("Port")]
		[Export("port")]
		public int Port
		{
			get { return this.VNCConnection.Port; }
			set { this.Change("Port", () => this.VNCConnection.Port = value); }
		}

		[Export("SelectDisplayIndex")]
		[Export("selectDisplayIndex")]
		public int SelectDisplayIndex
		{
			get { return this.VNCConnection.SelectDisplayIndex; }
			set { this.Change("SelectDisplayIndex", () => this.VNCConnection.SelectDisplayIndex = value); }
		}

		public VNCConnection VNCConnection
		{
			get { return this.vncConnectionField; }
		}
	}

	public partial class VPNConnectionModel : ObservableModel
	{
		public VPNConnectionModel(VPNConnection vpnConnection)
		{
			this.vpnConnectionField = vpnConnection ?? new VPNConnection();
		}

		private readonly VPNConnection vpnConnectionField;

		[Export("ApplicationSubType")]
		[Export("applicationSubType")]
		public string ApplicationSubType
		{
			get { return this.VPNConnection.ApplicationSubType; }
			set { this.Change("ApplicationSubType", () => this.VPNConnection.ApplicationSubType = value); }
		}

		[Export("CredentialSourceMode")]
		[Export("credentialSourceMode")]
		public CredentialSourceMode CredentialSourceMode
		{
			get { return this.VPNConnection.CredentialSourceMode; }
			set { this.Change("CredentialSourceMode", () => this.VPNConnection.CredentialSourceMode = value); }
		}

		[Export("SonicDomain")]
		[Export("sonicDomain")]
		public string SonicDomain
		{
			get { return this.VPNConnection.SonicDomain; }
			set { this.Change("SonicDomain", () => this.VPNConnection.SonicDomain = value); }
		}

		[Export("SonicPassword")]
		[Export("sonicPassword")]
		public string SonicPassword
		{
			get { return this.VPNConnection.SonicPassword; }
			set { this.Change("SonicPassword", () => this.VPNConnection.SonicPassword = value); }
		}

		[Export("SonicProfile")]
		[Export("sonicProfile")]
		public string SonicProfile
		{
			get { return this.VPNConnection.SonicProfile; }
			set { this.Change("SonicProfile", () => this.VPNConnection.SonicProfile = value); }
		}

		[Export("SonicRealm")]
		[Export("sonicRealm")]
		public string SonicRealm
		{
			get { return this.VPNConnection.SonicRealm; }
			set { this.Change("SonicRealm", () => this.VPNConnection.SonicRealm = value); }
		}

		[Export("SonicServer")]
		[Export("sonicServer")]
		public string SonicServer
		{
			get { return this.VPNConnection.SonicServer; }
			set { this.Change("SonicServer", () => this.VPNConnection.SonicServer = value); }
		}

		[Export("SonicUserName")]
		[Export("sonicUserName")]
		public string SonicUserName
		{
			get { return this.VPNConnection.SonicUserName; }
			set { this.Change("SonicUserName", () => this.VPNConnection.SonicUserName = value); }
		}

		[Export("UseDynamicPort")]
		[Export("useDynamicPort")]
		public bool UseDynamicPort
		{
			get { return this.VPNConnection.UseDynamicPort; }
			set { this.Change("UseDynamicPort", () => this.VPNConnection.UseDynamicPort = value); }
		}

		[Export("UseUnifiedVPN")]
		[Export("useUnifiedVPN")]
		public bool UseUnifiedVPN
		{
			get { return this.VPNConnection.UseUnifiedVPN; }
			set { this.Change("UseUnifiedVPN", () => this.VPNConnection.UseUnifiedVPN = value); }
		}

		public VPNConnection VPNConnection
		{
			get { return this.vpnConnectionField; }
		}
	}

	public partial class WaykConnectionModel : ObservableModel
	{
		public WaykConnectionModel(WaykConnection waykConnection)
		{
			this.waykConnectionField = waykConnection ?? new WaykConnection();
		}

		private readonly WaykConnection waykConnectionField;

		[Export("FriendlyName")]
		[Export("friendlyName")]
		public string FriendlyName
		{
			get { return this.WaykConnection.FriendlyName; }
			set { this.Change("FriendlyName", () => this.WaykConnection.FriendlyName = value); }
		}

		[Export("Password")]
		[Export("password")]
		public string Password
		{
			get { return this.WaykConnection.Password; }
			set { this.Change("Password", () => this.WaykConnection.Password = value); }
		}

		[Export("Port")]
		[Export("port")]
		public int Port
		{
			get { return this.WaykConnection.Port; }
			set { this.Change("Port", () => this.WaykConnection.Port = value); }
		}

		[Export("Username")]
		[Export("username")]
		public string Username
		{
			get { return this.WaykConnection.Username; }
			set { this.Change("Username", () => this.WaykConnection.Username = value); }
		}

		public WaykConnection WaykConnection
		{
			get { return this.waykConnectionField; }
		}
	}
}
