using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SearchConnectionTypeDescriptor : SearchDescriptor
	{
		public SearchConnectionTypeDescriptor()
			: base(SearchItemType.ConnectionType, "Entry type")
		{
		}

		public string[] GetComboBoxContent()
		{
			return ConnectionTypeManager.Descriptors
				.Select(d => d.ConnectionType.ToString())
				.Distinct()
				.OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}
	}
}
