// An advanced search: its criteria (all of them must match) and, once saved, its name and description.
using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class SearchItemParameters
	{
		public string Name { get; set; } = string.Empty;

		public string Description { get; set; } = string.Empty;

		public List<SearchItemData> Data { get; set; } = new List<SearchItemData>();
	}
}
