using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDataEntryConnectionTypeService : IBaseConnectionTypeService<DataEntryConnectionType, Daldevel.RemoteDesktopManager.Business.DataEntryConnectionTypeDescriptor>
	{
		ConnectionDisplayMode GetDataEntryDisplayMode(ConnectionDisplayMode displayMode);
		void TouchCopyConnectionString(Connection connection, OpenSessionComment comment);
		void TouchCopyDomain(Connection connection, OpenSessionComment comment, string domain);
		void TouchCopyPassword(Connection connection, OpenSessionComment comment, string password);
		void TouchCopyUserName(Connection connection, OpenSessionComment comment, string userName);
		void TouchExecuteTypingMacro(Connection connection, Connection sessionTool);
		void TouchViewPassword(Connection connection);
	}
}
