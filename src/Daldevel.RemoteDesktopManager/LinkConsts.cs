using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
	public static class LinkConsts
	{
		public const string RDMOEditAccount = DaldevelOnlineDriveConnectionDataSource.DefaultServer + "/account";

		public const string RDMOForgotPassword = DaldevelOnlineDriveConnectionDataSource.DefaultServer + "/account/forgot-password";

		public const string RDMOExpressUrl = DaldevelOnlineDriveConnectionDataSource.DefaultServer + "/account/create";
	}
}
