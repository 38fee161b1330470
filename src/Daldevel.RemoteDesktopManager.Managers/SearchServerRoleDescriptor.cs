using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SearchServerRoleDescriptor : SearchDescriptor
	{
		public SearchServerRoleDescriptor()
			: base(SearchItemType.ServerRole, "Server role")
		{
		}

		public string[] GetComboBoxContent()
		{
			return Enum.GetValues(typeof(ServerFeatureRole))
				.Cast<ServerFeatureRole>()
				.Where(r => Convert.ToInt64(r) != 0)
				.Select(r => r.ToString())
				.Distinct()
				.ToArray();
		}
	}
}
