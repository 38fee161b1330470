// Kernel: the credential store and screen services used by the embedded RDP sessions.
namespace Daldevel.RemoteDesktopManager
{
	public static partial class Kernel
	{
		public static ICredentialService CredentialService
		{
			get { return ServiceContainer.Resolve<ICredentialService>(); }
		}

		public static IScreenHelperService ScreenHelperService
		{
			get { return ServiceContainer.Resolve<IScreenHelperService>(); }
		}
	}
}
