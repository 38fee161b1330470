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
