// A folder of its own that a view (the favorites) lays the entries in, apart from the groups of the data source:
// its path (sub-folders joined by '\') and the IDs of the entries it holds.
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	public interface ICustomConnectionFolder
	{
		string Name { get; }

		List<string> IDs { get; }
	}
}
