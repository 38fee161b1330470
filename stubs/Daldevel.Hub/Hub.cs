// Stands in for the maker's Hub interoperability library: the entry and vault types the program's signatures name.
using System;

namespace Daldevel.Hub.Interoperability.Entities.Entries
{
	/// <summary>One entry of a Hub vault.</summary>
	public class HubEntry
	{
		public Guid ID { get; set; }

		/// <summary>The key of the entry's kind (credential, secret, ...).</summary>
		public string EntryDefinitionKey { get; set; }

		public Guid VaultID { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }

		public string Description { get; set; }

		public string[] Tags { get; set; } = new string[0];

		/// <summary>The user name, password and domain the entry signs in with.</summary>
		public HubEntryCredential Credential { get; set; } = new HubEntryCredential();
	}

	public class HubEntryCredential
	{
		public string Username { get; set; }

		public string Password { get; set; }

		public string Domain { get; set; }
	}
}

namespace Daldevel.Hub.Interoperability.Entries
{
	/// <summary>A vault of the Hub.</summary>
	public class HubVault
	{
		public Guid ID { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		/// <summary>The keys of the rights the user has on the vault's folders ("Add", "Edit", ...).</summary>
		public string[] FolderSecurityRightKeys { get; set; } = new string[0];
	}
}
