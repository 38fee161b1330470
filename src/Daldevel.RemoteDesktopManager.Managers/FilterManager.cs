using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class FilterManager
	{
		private const int MaxRecentFilters = 20;
		private static readonly List<string> recentFilters = new List<string>();

		public static string Filter { get; set; }

		public static bool IsFiltering { get; set; }

		public static IList<string> RecentFilters
		{
			get { return recentFilters.AsReadOnly(); }
		}

		/// <summary>Puts a filter at the head of the recent filters (once); empty filters are not kept.</summary>
		public static void AddFilter(string filter)
		{
			if (string.IsNullOrWhiteSpace(filter))
			{
				return;
			}

			recentFilters.RemoveAll(f => string.Equals(f, filter, StringComparison.OrdinalIgnoreCase));
			recentFilters.Insert(0, filter);
			if (recentFilters.Count > MaxRecentFilters)
			{
				recentFilters.RemoveRange(MaxRecentFilters, recentFilters.Count - MaxRecentFilters);
			}
		}
	}
}
