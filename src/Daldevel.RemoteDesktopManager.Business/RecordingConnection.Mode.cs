namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class RecordingConnection
	{
		public SessionRecordingMode Mode { get; set; }
	}
}
