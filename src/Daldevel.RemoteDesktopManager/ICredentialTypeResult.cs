using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ICredentialTypeResult
	{
		bool Canceled { get; set; }

		string ConnectionSubType { get; set; }

		CredentialResolverConnectionType CredentialType { get; set; }
	}
}
