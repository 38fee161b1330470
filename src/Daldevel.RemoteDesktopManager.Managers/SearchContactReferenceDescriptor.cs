using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SearchContactReferenceDescriptor : SearchDescriptor
	{
		public SearchContactReferenceDescriptor()
			: base(SearchItemType.ContactRef, "Contact")
		{
		}

		public string[] GetComboBoxContent()
		{
			return (ConnectionManager.Connections ?? new Connection[0])
				.Where(c => c.ConnectionType == ConnectionType.Contact && !string.IsNullOrWhiteSpace(c.Name))
				.Select(c => c.Name)
				.Distinct(StringComparer.CurrentCultureIgnoreCase)
				.OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase)
				.ToArray();
		}
	}
}
