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
