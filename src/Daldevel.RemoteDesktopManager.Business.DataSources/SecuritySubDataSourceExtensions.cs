using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public static class SecuritySubDataSourceExtensions
	{
		public static bool ChangeSecurityProvider(this SecuritySubDataSource security, ISecurityProvider provider, SecurityProviderConfigurationResult result)
		{
			var dataSource = security?.Parent;
			var settings = ConnectionManager.DataSourceSettings;
			if (dataSource == null || provider == null || result == null || !result.IsConfigured || settings == null)
			{
				return false;
			}

			var previousName = settings.SecurityProviderName;
			var previousSettings = settings.SecurityProviderSettings;
			settings.SecurityProviderName = provider.Name;
			settings.SecurityProviderSettings = result.Configuration;

			try
			{
				if (dataSource.ReSaveConnections(ConnectionManager.Connections ?? new Connection[0], settings))
				{
					return true;
				}
			}
			catch (Exception exception)
			{
				LogManager.LogError(exception);
			}

			settings.SecurityProviderName = previousName;
			settings.SecurityProviderSettings = previousSettings;
			return false;
		}
	}
}
