using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class GoogleAuthenticatorTwoFactorDescriptor
	{
		/// <summary>
		/// The account the authenticator app lists the codes under: the user logged in the data source, on this machine.
		/// </summary>
		public static string AccountName
		{
			get
			{
				var userName = SecurityManager.CurrentLoggedUserName;
				if (string.IsNullOrEmpty(userName))
				{
					userName = Environment.UserName;
				}

				return userName + "@" + Environment.MachineName;
			}
		}
	}
}
