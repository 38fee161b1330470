using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SecurityProviderConfigurationResult
	{
		public SecurityProviderConfigurationResult(IConnectionDataSource dataSource, bool isConfigured, string configuration = null)
		{
			DataSource = dataSource;
			IsConfigured = isConfigured;
			Configuration = configuration;
		}

		public IConnectionDataSource DataSource { get; private set; }

		public bool IsConfigured { get; private set; }

		/// <summary>
		/// The serialized configuration of the provider.
		/// </summary>
		public string Configuration { get; private set; }

		/// <summary>
		/// Keeps on this device what the provider needs to read the data source again (its key), once the data source uses it.
		/// </summary>
		public virtual void Persist()
		{
		}
	}
}
