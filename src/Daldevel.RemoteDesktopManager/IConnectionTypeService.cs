using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionTypeService : IBaseConnectionTypeService<ConnectionType, Daldevel.RemoteDesktopManager.Business.ConnectionTypeDescriptor>
	{
		ConnectionTypeDescriptor Find(Connection connection);
		ConnectionRootType GetConnectionRootType(Connection connection);
		bool IsSupported(Connection connection);
		bool SupportBatchEdit(ConnectionType connectionType, string connectionSubType);
		bool SupportConnectionString(Connection connection);
		bool SupportConsole(ConnectionType connectionType, string connectionSubType);
		bool SupportDualMonitor(ConnectionType connectionType, string connectionSubType);
		bool SupportEmbedded(Connection connection);
		bool SupportEmbedded(ConnectionType connectionType, string connectionSubType, int embeddedMode);
		bool SupportExternal(Connection connection);
		bool SupportExternal(ConnectionType connectionType, string connectionSubType, int externalMode);
		bool SupportFullScreen(ConnectionType connectionType, string connectionSubType);
		bool SupportLogOff(ConnectionType connectionType, string connectionSubType);
		bool SupportNoConsole(ConnectionType connectionType, string connectionSubType);
		bool SupportNoCredentialLogon(Connection[] connections);
		bool SupportNoCredentialLogon(ConnectionType connectionType, string connectionSubType);
		bool SupportUserSettings(ConnectionType connectionType, string connectionSubType);
	}
}
