/*
 * Holds the result objects that UIService hands back from its selection and login prompts. Each
 * one pairs a cancel flag, or a dialog result, with whatever the user picked or typed. Every class
 * is a private nested type with plain get/set properties over backing fields, so only UIService
 * code can create or name them, and callers reach them only through the interface each one
 * implements. No property validates, copies or derives anything, so values come back exactly as
 * assigned. A field that is never assigned keeps its default: false for flags, 0 for integers, and
 * null for strings, object references and arrays.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class UIService : IUIService, IService
	{
		/// <summary>
		/// Login prompt result carrying three strings and a cancel flag. Because canceled starts as
		/// false, an instance returned without setting Canceled reads as not canceled even while
		/// Username, Password and OneTimePassword are all still null. A false Canceled therefore
		/// does not by itself mean the strings were filled.
		/// </summary>
		private class ScreenConnectLoginResult : IScreenConnectLoginResult
		{
			private bool canceled;

			private string oneTimePassword;

			private string password;

			private string username;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string OneTimePassword
			{
				get
				{
					return this.oneTimePassword;
				}
				set
				{
					this.oneTimePassword = value;
				}
			}

			public string Password
			{
				get
				{
					return this.password;
				}
				set
				{
					this.password = value;
				}
			}

			public string Username
			{
				get
				{
					return this.username;
				}
				set
				{
					this.username = value;
				}
			}
		}

		/// <summary>
		/// Selection result that wraps one account object. The setter stores the reference as
		/// given, so later changes made to that account object also show through this result.
		/// </summary>
		private class SelectedZohoVaultEntry : Core.ISelectedZohoVaultEntry
		{
			private PasswordManagement.ZohoVault.Account account;

			private bool canceled;

			public PasswordManagement.ZohoVault.Account Account
			{
				get
				{
					return this.account;
				}
				set
				{
					this.account = value;
				}
			}

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}
		}

		/// <summary>
		/// Same cancel-plus-selection shape as the other entry results, holding a single record
		/// object. A canceled result normally leaves SelectedEntry at null, but nothing here
		/// enforces that pairing.
		/// </summary>
		private class SelectKeeperEntry : Core.ISelectKeeperEntry
		{
			private bool canceled;

			private Daldevel.RemoteDesktopManager.Business.KeeperRecord selectedEntry;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public Daldevel.RemoteDesktopManager.Business.KeeperRecord SelectedEntry
			{
				get
				{
					return this.selectedEntry;
				}
				set
				{
					this.selectedEntry = value;
				}
			}
		}

		/// <summary>
		/// Cancel flag plus the chosen hub entry. The two properties are set independently, so a
		/// caller may see Canceled true alongside a non-null SelectedEntry if both were assigned.
		/// </summary>
		private class SelectDaldevelHubEntry : ISelectDaldevelHubEntry
		{
			private bool canceled;

			private Daldevel.Hub.Interoperability.Entities.Entries.HubEntry selectedEntry;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public Daldevel.Hub.Interoperability.Entities.Entries.HubEntry SelectedEntry
			{
				get
				{
					return this.selectedEntry;
				}
				set
				{
					this.selectedEntry = value;
				}
			}
		}

		/// <summary>
		/// Identifies the chosen entry by a Name and a UuId string. The classes at 203 and 380 have
		/// the same shape but stay separate types because each implements its own interface, so
		/// editing one leaves the others unchanged.
		/// </summary>
		private class SelectLastPassResult : Core.ISelectLastPassResult
		{
			private bool canceled;

			private string name;

			private string uuId;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string Name
			{
				get
				{
					return this.name;
				}
				set
				{
					this.name = value;
				}
			}

			public string UuId
			{
				get
				{
					return this.uuId;
				}
				set
				{
					this.uuId = value;
				}
			}
		}

		private class SelectOnePasswordEntryResult : Core.ISelectOnePasswordEntryResult
		{
			private bool canceled;

			private string name;

			private string uuId;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string Name
			{
				get
				{
					return this.name;
				}
				set
				{
					this.name = value;
				}
			}

			public string UuId
			{
				get
				{
					return this.uuId;
				}
				set
				{
					this.uuId = value;
				}
			}
		}

		/// <summary>
		/// Returns a whole account object rather than an id and name. Account stays null until
		/// assigned.
		/// </summary>
		private class SelectOnePasswordWebEntryResult : Core.ISelectOnePasswordWebEntryResult
		{
			private OnePassword.Account account;

			private bool canceled;

			public OnePassword.Account Account
			{
				get
				{
					return this.account;
				}
				set
				{
					this.account = value;
				}
			}

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}
		}

		/// <summary>
		/// Widest result in the set: two integer ids and four strings describing one credential and
		/// its client. Both integer ids default to 0, so an unset id cannot be told apart from a
		/// real id of 0 by value alone.
		/// </summary>
		private class SelectPassPortalEntryResult : Core.ISelectPassPortalEntryResult
		{
			private bool canceled;

			private int clientId;

			private string clientName;

			private string credentialName;

			private string description;

			/// <summary>
			/// Backs the ID property and is separate from clientId, which backs ClientID; mixing
			/// the two would report the client's id as the credential's.
			/// </summary>
			private int id;

			private string username;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public int ClientID
			{
				get
				{
					return this.clientId;
				}
				set
				{
					this.clientId = value;
				}
			}

			public string ClientName
			{
				get
				{
					return this.clientName;
				}
				set
				{
					this.clientName = value;
				}
			}

			public string CredentialName
			{
				get
				{
					return this.credentialName;
				}
				set
				{
					this.credentialName = value;
				}
			}

			public string Description
			{
				get
				{
					return this.description;
				}
				set
				{
					this.description = value;
				}
			}

			public int ID
			{
				get
				{
					return this.id;
				}
				set
				{
					this.id = value;
				}
			}

			public string Username
			{
				get
				{
					return this.username;
				}
				set
				{
					this.username = value;
				}
			}
		}

		private class SelectPasswordBoxEntryResult : Core.ISelectPasswordBoxEntryResult
		{
			private bool canceled;

			private string name;

			private string uuId;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string Name
			{
				get
				{
					return this.name;
				}
				set
				{
					this.name = value;
				}
			}

			public string UuId
			{
				get
				{
					return this.uuId;
				}
				set
				{
					this.uuId = value;
				}
			}
		}

		/// <summary>
		/// Cancel flag plus one list item object, exposed as Result.
		/// </summary>
		private class SelectPasswordListEntryResult : Core.ISelectPasswordListEntryResult
		{
			private bool canceled;

			private Daldevel.RemoteDesktopManager.Business.PasswordListItem result;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public Daldevel.RemoteDesktopManager.Business.PasswordListItem Result
			{
				get
				{
					return this.result;
				}
				set
				{
					this.result = value;
				}
			}
		}

		/// <summary>
		/// Mixes a browse-result object with plain Username and Password strings. Each property is
		/// set on its own, and nothing keeps the strings consistent with the browse result.
		/// </summary>
		private class SelectPasswordSafeEntryResult : Core.ISelectPasswordSafeEntryResult
		{
			private bool canceled;

			private Daldevel.RemoteDesktopManager.Business.CredentialDynamicParameterBrowseResult credentialDynamicParameter;

			private string password;

			private string username;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public Daldevel.RemoteDesktopManager.Business.CredentialDynamicParameterBrowseResult CredentialDynamicParameter
			{
				get
				{
					return this.credentialDynamicParameter;
				}
				set
				{
					this.credentialDynamicParameter = value;
				}
			}

			public string Password
			{
				get
				{
					return this.password;
				}
				set
				{
					this.password = value;
				}
			}

			public string Username
			{
				get
				{
					return this.username;
				}
				set
				{
					this.username = value;
				}
			}
		}

		/// <summary>
		/// Unlike the result at 279, the identifier here is a string, so an unset ID is null rather
		/// than 0.
		/// </summary>
		private class SelectPleasantPasswordServerEntry : Core.ISelectPleasantPasswordServerEntry
		{
			private bool canceled;

			private string id;

			private string name;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string ID
			{
				get
				{
					return this.id;
				}
				set
				{
					this.id = value;
				}
			}

			public string Name
			{
				get
				{
					return this.name;
				}
				set
				{
					this.name = value;
				}
			}
		}

		/// <summary>
		/// Two id-and-name pairs, one for an account and one for a resource. All four strings start
		/// as null, and no check ensures an id is set together with its matching name.
		/// </summary>
		private class SelectPMProEntry : ISelectPMProEntry
		{
			private string accountId;

			private string accountName;

			private bool canceled;

			private string resourceId;

			private string resourceName;

			public string AccountID
			{
				get
				{
					return this.accountId;
				}
				set
				{
					this.accountId = value;
				}
			}

			public string AccountName
			{
				get
				{
					return this.accountName;
				}
				set
				{
					this.accountName = value;
				}
			}

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string ResourceID
			{
				get
				{
					return this.resourceId;
				}
				set
				{
					this.resourceId = value;
				}
			}

			public string ResourceName
			{
				get
				{
					return this.resourceName;
				}
				set
				{
					this.resourceName = value;
				}
			}
		}

		/// <summary>
		/// Cancel flag plus the chosen repository entity, returned as the stored reference.
		/// </summary>
		private class SelectRepositoryResult : ISelectRepositoryResult
		{
			private bool canceled;

			private Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity repository;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public Daldevel.RemoteDesktopManager.Business.Entities.RepositoryEntity Repository
			{
				get
				{
					return this.repository;
				}
				set
				{
					this.repository = value;
				}
			}
		}

		/// <summary>
		/// Remember is a second flag kept apart from Canceled. Both default to false, so an unset
		/// result reads as neither canceled nor remembered, and Result stays null.
		/// </summary>
		private class SelectRoboFormPasswordEntryResult : Core.ISelectRoboFormPasswordEntryResult
		{
			private bool canceled;

			private bool remember;

			private string result;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public bool Remember
			{
				get
				{
					return this.remember;
				}
				set
				{
					this.remember = value;
				}
			}

			public string Result
			{
				get
				{
					return this.result;
				}
				set
				{
					this.result = value;
				}
			}
		}

		/// <summary>
		/// Carries a DialogResult instead of a Canceled flag. Its default value is
		/// DialogResult.None, so an unset result matches neither OK nor Cancel. It holds both a
		/// single TemplateId string and a Guid array, and nothing ties the two together.
		/// </summary>
		private class SelectTemplateResult : Core.ISelectTemplateResult
		{
			private System.Windows.Forms.DialogResult result;

			private string templateId;

			private System.Guid[] templateIds;

			public System.Windows.Forms.DialogResult Result
			{
				get
				{
					return this.result;
				}
				set
				{
					this.result = value;
				}
			}

			public string TemplateId
			{
				get
				{
					return this.templateId;
				}
				set
				{
					this.templateId = value;
				}
			}

			/// <summary>
			/// The getter returns the stored array itself, so a caller who writes into the returned
			/// array changes what this object reports later.
			/// </summary>
			public System.Guid[] TemplateIds
			{
				get
				{
					return this.templateIds;
				}
				set
				{
					this.templateIds = value;
				}
			}
		}

		private partial class SelectTrueKeyEntryResult : Core.ISelectTrueKeyEntryResult
		{
			/// <summary>
			/// Result of choosing one account. The cancel flag and the selected account are the
			/// only state, and each is set independently of the other.
			/// </summary>
			private bool canceled;

			private Daldevel.TrueKeyManagement.TrueKeyAccount selectedAccount;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public Daldevel.TrueKeyManagement.TrueKeyAccount SelectedAccount
			{
				get
				{
					return this.selectedAccount;
				}
				set
				{
					this.selectedAccount = value;
				}
			}
		}

		/// <summary>
		/// Holds a key, a passphrase and two flags, all set independently by UIService. An unset
		/// TrustThisDevice reads as false, the same as an explicit refusal, so a consumer cannot
		/// tell the two cases apart from this object.
		/// </summary>
		private class SharePasswordResult : Core.ISharePasswordResult
		{
			private bool canceled;

			private string key;

			private string passphrase;

			private bool trustThisDevice;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string Key
			{
				get
				{
					return this.key;
				}
				set
				{
					this.key = value;
				}
			}

			public string Passphrase
			{
				get
				{
					return this.passphrase;
				}
				set
				{
					this.passphrase = value;
				}
			}

			public bool TrustThisDevice
			{
				get
				{
					return this.trustThisDevice;
				}
				set
				{
					this.trustThisDevice = value;
				}
			}
		}
	}
}
