// NoSecurityProvider: no security provider of its own: the entries keep the built-in encryption of the data source
// (the key of the data source, as the default provider).
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class NoSecurityProvider : BaseSecurityProvider
	{
		public const string ProviderName = "None";

		public override string Name => ProviderName;

		protected override string GetKey(BaseConnectionDataSource dataSource)
		{
			return (dataSource?.ID ?? Guid.Empty).ToString();
		}
	}
}
