using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	public class BasicSecurityProvider : BaseSecurityProvider
	{
		public const string ProviderName = "Basic";

		public override string Name => ProviderName;

		protected override string GetKey(BaseConnectionDataSource dataSource)
		{
			return (dataSource?.ID ?? Guid.Empty).ToString();
		}

		/// <summary>
		/// The clear text of the stored row <paramref name="connectionId"/>: the key is the data source's, the row's ID
		/// does not enter it.
		/// </summary>
		public string Decrypt(BaseConnectionDataSource dataSource, Guid connectionId, string value)
		{
			return Decrypt(dataSource, value);
		}
	}
}
