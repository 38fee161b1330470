// RDPVersion: the generation of the remote desktop client an embedded RDP session is built on.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum RDPVersion
	{
		Legacy,
	}
}
