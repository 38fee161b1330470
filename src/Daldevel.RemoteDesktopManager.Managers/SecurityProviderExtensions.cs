using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SecurityProviderExtensions
	{
		/// <summary>
		/// True when the provider can serve the data source: the default one always, another one when the data source
		/// keeps its settings (its configuration).
		/// </summary>
		public static bool Initialize(this ISecurityProvider provider, BaseConnectionDataSource dataSource, string securityProviderSettings)
		{
			if (provider == null || dataSource == null)
			{
				return false;
			}

			return provider is DefaultSecurityProvider || !string.IsNullOrEmpty(securityProviderSettings);
		}
	}
}
