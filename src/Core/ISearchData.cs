using System;
using Daldevel.RemoteDesktopManager;

namespace Core
{
	public interface ISearchData
	{
		string Value { get; set; }

		string CustomFieldTitle { get; set; }

		SearchItemText ExpressionOption { get; set; }

		bool CaseSensitive { get; set; }

		bool BoolValue { get; set; }

		DateTime? BeginDate { get; set; }

		DateTime? EndDate { get; set; }

		DateFilter DateFilter { get; set; }
	}
}
