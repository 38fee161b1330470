using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	public static partial class BusinessHelper
	{
		/// <summary>The first date a filter keeps: none without a filter, else the start date the user chose.</summary>
		public static DateTime? GetStartDate(DateFilter filter, DateTime? startDate)
		{
			if (filter == DateFilter.None)
			{
				return null;
			}

			return startDate;
		}

		/// <summary>The last date a filter keeps: none without a filter, else the end date the user chose.</summary>
		public static DateTime? GetEndDate(DateFilter filter, DateTime? endDate)
		{
			if (filter == DateFilter.None)
			{
				return null;
			}

			return endDate;
		}
	}
}
