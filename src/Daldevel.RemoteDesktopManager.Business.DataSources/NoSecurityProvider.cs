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
