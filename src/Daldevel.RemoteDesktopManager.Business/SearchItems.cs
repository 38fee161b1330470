using System;
using System.Collections.Generic;
using Core;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SearchItemData : ISearchData
	{
		public SearchItemType SearchItemType { get; set; }

		public string Value { get; set; }

		public string CustomFieldTitle { get; set; }

		public SearchItemText ExpressionOption { get; set; }

		public bool CaseSensitive { get; set; }

		public bool BoolValue { get; set; }

		public DateTime? BeginDate { get; set; }

		public DateTime? EndDate { get; set; }

		public DateFilter DateFilter { get; set; }
	}

	/// <summary>A criterion of the search across vaults; the value may also be an item (a session type) of a combo.</summary>
	public class MultiVaultSearchItemData : SearchItemData
	{
		public object ValueItem { get; set; }

		public List<MultiVaultFilterPossibilities> FilterPossibilities { get; set; } = new List<MultiVaultFilterPossibilities>();
	}
}
