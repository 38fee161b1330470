using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SearchHostDescriptor : SearchDescriptor
	{
		public SearchHostDescriptor()
			: base(SearchItemType.Host, "Host")
		{
		}

		public string[] GetComboBoxContent()
		{
			return (ConnectionManager.Connections ?? new Connection[0])
				.Select(c => c.Host)
				.Where(v => !string.IsNullOrWhiteSpace(v))
				.Distinct(StringComparer.CurrentCultureIgnoreCase)
				.OrderBy(v => v, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}
	}
}
