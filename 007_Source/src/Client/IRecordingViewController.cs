// IRecordingViewController: a session view whose screen can be recorded: the recorder asks it for a picture of the
// session at the recording's size, once per frame.
using Daldevel.RemoteDesktopManager.Managers;

namespace Client
{
	public interface IRecordingViewController : IEmbeddedView
	{
		Daldevel.RemoteDesktopManager.ThumbnailInfo GetThumbnailInfo(int recorderWidth, int recorderHeight);
	}
}
