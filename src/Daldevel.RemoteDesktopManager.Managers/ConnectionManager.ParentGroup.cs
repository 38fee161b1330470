namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static void ShowWarningExpirationDataSource()
		{
			Kernel.UIService.ShowRDMOExpiredSubscriptionMessage(Properties.MsgResources.TheSubscriptionIsExpired);
		}

		/// <summary>The folder path above a folder path ("A\B" gives "A"; a top folder gives the root, empty).</summary>
		public static string FindParentGroup(string group)
		{
			group = GroupConnectionTypeManager.SanitizeGroup(group);
			var index = group.LastIndexOf('\\');
			return index > 0 ? group.Substring(0, index) : string.Empty;
		}
	}
}
