using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ICredentialTypeService : IService
	{
		CredentialResolverConnectionTypeDescriptor[] Descriptors { get; }
		CredentialDynamicParameterBrowseResult BrowseDynamicValue(Connection connection, Connection credentialConnection, string parameterName, string parameterValue);
		CredentialResolverConnectionTypeDescriptor Find(Connection connection);
		CredentialInfo GetCredentialResolved(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, CredentialResolveMode resolveMode);
		Connection GetInheritedCredentialConnection(Connection connection);
		void PrepareCredentials(Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, Connection parentConnection, CredentialResolveMode resolveMode);
		bool SupportCredentialDynamicValue(string connectionSubType, bool isBrowse);
	}
}
