// The recording mode of the entry, beside the destination of its recordings.
namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class RecordingConnection
	{
		public SessionRecordingMode Mode { get; set; }
	}
}
