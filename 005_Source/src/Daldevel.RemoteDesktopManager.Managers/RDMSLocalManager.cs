// RDMSLocalManager: the security of a Devolutions Server instance managed locally (from its console), over the data
// source's security part, with the instance's own settings.
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class RDMSLocalManager : DataSourceSecurityManager
	{
		public RDMSLocalManager(RDMSInstanceSettings instance)
		{
			Instance = instance ?? new RDMSInstanceSettings();
		}

		public RDMSInstanceSettings Instance { get; private set; }
	}
}
