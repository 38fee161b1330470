using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
	public interface ICustomConnectionFolder
	{
		string Name { get; }

		List<string> IDs { get; }
	}
}
