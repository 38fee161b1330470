// Nib name of the SyncOfflineChangesView, as its controller loads it.
namespace Daldevel.RemoteDesktopManager
{
	public partial class SyncOfflineChangesView
	{
		public const string IdName = "SyncOfflineChangesView";
	}
}
