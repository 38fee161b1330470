using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TwoFactorManager
	{
		private static readonly BaseTwoFactorDescriptor[] descriptors =
		{
			new TotpTwoFactorDescriptor(),
			new YubikeyTwoFactorDescriptor(),
			new DataSourceTwoFactorDescriptor(TwoFactorAuthenticationType.Email, "Email"),
			new DataSourceTwoFactorDescriptor(TwoFactorAuthenticationType.Sms, "SMS"),
			new DataSourceTwoFactorDescriptor(TwoFactorAuthenticationType.Duo, "Duo"),
			new DataSourceTwoFactorDescriptor(TwoFactorAuthenticationType.AzureMFA, "Azure MFA"),
		};

		public static BaseTwoFactorDescriptor[] Descriptors
		{
			get { return descriptors; }
		}

		public static BaseTwoFactorDescriptor Find(TwoFactorAuthenticationType authenticationType)
		{
			return descriptors.FirstOrDefault(d => d.AuthenticationType == authenticationType);
		}

		public static BaseTwoFactorDescriptor FindByName(string name)
		{
			return descriptors.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The user passes the second factor the user's settings name for the data source.</summary>
		public static bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
		{
			if (info == null || !info.IsConfigured)
			{
				return true;
			}

			var descriptor = Find(info.AuthenticationType);
			return descriptor != null && descriptor.ValidateDataSourceMode(info, dataSource);
		}
	}
}
