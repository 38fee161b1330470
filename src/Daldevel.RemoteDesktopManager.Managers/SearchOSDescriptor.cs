using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SearchOSDescriptor : SearchDescriptor
	{
		public SearchOSDescriptor()
			: base(SearchItemType.OperatingSystem, "Operating system")
		{
		}

		public string[] GetComboBoxContent()
		{
			return (ConnectionManager.Connections ?? new Connection[0])
				.Where(c => c.MetaInformation != null)
				.Select(c => c.MetaInformation.OS)
				.Where(v => !string.IsNullOrWhiteSpace(v))
				.Distinct(StringComparer.CurrentCultureIgnoreCase)
				.OrderBy(v => v, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}
	}
}
