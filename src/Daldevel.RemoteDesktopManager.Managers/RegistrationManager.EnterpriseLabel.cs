using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class RegistrationManager
	{
		public static string EnterpriseLabel
		{
			get { return BusinessResources.ApplicationEdition_Enterprise; }
		}
	}
}
