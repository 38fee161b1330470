namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class SyncConnection
	{
		public string EntryMismatchDestinationGroup { get; set; } = string.Empty;

		/// <summary>The folder the synchronizer creates its entries in.</summary>
		public string DestinationGroup { get; set; } = string.Empty;
	}
}
