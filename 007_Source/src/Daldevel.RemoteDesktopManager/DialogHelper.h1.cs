// DialogHelper: the message shown when the security refuses an action (the groups the user may not change, else access denied).
using Daldevel.RemoteDesktopManager.Business;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	public static partial class DialogHelper
	{
		public static void ShowPermissionError(CanSaveResult result)
		{
			UIHelper.ShowCanSaveReasonMessage(result);
		}
	}
}
