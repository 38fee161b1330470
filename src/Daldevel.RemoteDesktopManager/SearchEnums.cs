using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum SearchItemText
	{
		Contains,
		NotContains,
		Equal,
		EqualTo,
		Begin,
		End,
	}

	public enum DateFilter
	{
		None,
		Custom,
		CustomDate,
	}

	[Flags]
	public enum MultiVaultFilterPossibilities
	{
		None = 0,
		Name = 1,
		Group = 2,
		GroupStartsWith = 4,
		GroupEndsWith = 8,
		GroupIcompleteWords = 16,
		Url = 32,
		UrlStartsWith = 64,
		UrlEndsWith = 128,
		UrlIcompleteWords = 256,
		ConnectionType = 512,
	}
}
