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

		public Guid VaultId { get; set; }

		public string Name { get; set; }

		public string Group { get; set; }
	}
}

namespace Daldevel.Hub.Interoperability.Entries
{
	/// <summary>A vault of the Hub.</summary>
	public class HubVault
	{
		public Guid ID { get; set; }

		public string Name { get; set; }
	}
}
