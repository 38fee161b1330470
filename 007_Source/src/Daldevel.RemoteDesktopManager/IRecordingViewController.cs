// IRecordingViewController: a session view whose screen can be recorded: the recorder reads the result of its connection
// (IEmbeddedView.ConnectionResult) and asks it for a picture of the session at the recording's size, once per frame.
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRecordingViewController : IEmbeddedView
	{
		ThumbnailInfo GetThumbnailInfo(int recorderWidth, int recorderHeight);
	}
}
