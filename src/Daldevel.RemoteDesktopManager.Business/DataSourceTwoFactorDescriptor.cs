using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataSourceTwoFactorDescriptor : BaseTwoFactorDescriptor
	{
		public DataSourceTwoFactorDescriptor(TwoFactorAuthenticationType authenticationType, string name)
			: base(authenticationType, name)
		{
		}

		protected override bool ValidateCode(string secret, string code, BaseConnectionDataSource dataSource)
		{
			return dataSource != null && dataSource.Security.ValidateTwoFactorCode(code);
		}
	}
}
