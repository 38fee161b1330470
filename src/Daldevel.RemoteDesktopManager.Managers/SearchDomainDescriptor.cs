using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SearchDomainDescriptor : SearchDescriptor
	{
		public SearchDomainDescriptor()
			: base(SearchItemType.Domain, "Domain")
		{
		}

		public string[] GetComboBoxContent()
		{
			return (ConnectionManager.Connections ?? new Connection[0])
				.Select(c => c.HostDomain)
				.Where(v => !string.IsNullOrWhiteSpace(v))
				.Distinct(StringComparer.CurrentCultureIgnoreCase)
				.OrderBy(v => v, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}
	}
}
