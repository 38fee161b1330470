using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SystemActions
	{
		/// <summary>
		/// The data source waits for the code of the second factor it sent by SMS: the user types it and the data source
		/// checks it; false when the user cancels or the code is refused.
		/// </summary>
		public static bool TwoFactorSmsValidation()
		{
			var security = SecurityManager.SecurityDataSource;
			if (security == null || Kernel.UIService == null)
			{
				return false;
			}

			var code = Kernel.UIService.ShowTextFieldDialog(UIResources.lblTwoFactorCode);
			if (string.IsNullOrWhiteSpace(code))
			{
				return false;
			}

			if (!security.ValidateTwoFactorCode(code.Trim()))
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.InvalidTwoFactorCode);
				return false;
			}

			return true;
		}
	}
}
