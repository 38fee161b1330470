using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
	public abstract class BaseTwoFactorDescriptor
	{
		protected BaseTwoFactorDescriptor(TwoFactorAuthenticationType authenticationType, string name)
		{
			this.AuthenticationType = authenticationType;
			this.Name = name;
		}

		public TwoFactorAuthenticationType AuthenticationType { get; private set; }

		public string Name { get; private set; }

		/// <summary>The secret the application lock keeps for this kind; empty when the lock doesn't use it.</summary>
		protected virtual string ApplicationSecret
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// The application lock uses this second factor: the user types a code and it must be valid; true when the lock
		/// doesn't use it.
		/// </summary>
		public bool ValidateApplicationMode()
		{
			var secret = this.ApplicationSecret;
			if (string.IsNullOrEmpty(secret))
			{
				return true;
			}

			var code = PromptCode();
			return code != null && this.ValidateCode(secret, code, null);
		}

		/// <summary>The login to the data source asks for this second factor: the user types a code and it must be valid.</summary>
		public bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
		{
			if (info == null || !info.IsConfigured)
			{
				return true;
			}

			var code = PromptCode();
			return code != null && this.ValidateCode(info.Key, code, dataSource);
		}

		/// <summary>The code is the one the secret (or the data source) expects now.</summary>
		protected abstract bool ValidateCode(string secret, string code, BaseConnectionDataSource dataSource);

		private string PromptCode()
		{
			var code = Kernel.UIService != null ? Kernel.UIService.ShowTextFieldDialog(this.Name + " - " + UIResources.lblTwoFactorCode) : null;
			return string.IsNullOrWhiteSpace(code) ? null : code.Trim();
		}
	}
}
