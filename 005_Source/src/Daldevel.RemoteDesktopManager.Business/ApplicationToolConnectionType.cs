// ApplicationToolConnectionType: the kinds of application tool entries. The Mac application has none (its image
// manager refuses them as not supported on the platform), so no value is declared; entries keep the stored number.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ApplicationToolConnectionType
	{
		// No application tool: the value an entry keeps (and serializes) on the Mac.
		None,
	}
}
