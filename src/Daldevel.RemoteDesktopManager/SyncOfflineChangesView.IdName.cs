namespace Daldevel.RemoteDesktopManager
{
	public partial class SyncOfflineChangesView
	{
		public const string IdName = "SyncOfflineChangesView";
	}
}
