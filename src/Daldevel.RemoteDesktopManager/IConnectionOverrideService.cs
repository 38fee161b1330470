using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionOverrideService : IService
	{
		bool ConnectionLocalOverrideEnabled { get; }
		bool ConnectionUserOverrideEnabled { get; }
		string ConnectionUserOverridesSaverString { get; set; }
		void AddConnectionOverride(Connection connection, BaseConnectionOverride connectionOverride, OverrideMode overrideMode);
		void EditConnectionOverride(Connection currentConnection, OverrideMode overrideMode);
		BaseConnectionOverride GetConnectionOverride(Connection connection, OverrideMode mode);
	}
}
