using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	public static class SecurityProviderConfigurationExtensions
	{
		/// <summary>
		/// Asks the user what the provider needs; a provider that needs nothing (none, basic) is configured as it is.
		/// Null or not configured when the user cancelled.
		/// </summary>
		public static SecurityProviderConfigurationResult Configure(this BaseSecurityProvider provider, IConnectionDataSource dataSource)
		{
			if (provider == null)
			{
				return null;
			}

			var service = BusinessManager.SecurityProviderService as BusinessSecurityProviderService ?? new BusinessSecurityProviderService();

			return service.ConfigureCertificateProvider(provider, dataSource)
				?? service.ConfigureSharedPasswordProvider(provider, dataSource)
				?? service.ConfigureSharedPasswordProviderLegacy(provider, dataSource)
				?? new SecurityProviderConfigurationResult(dataSource, true);
		}
	}
}
