using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRecordingViewController : IEmbeddedView
	{
		ThumbnailInfo GetThumbnailInfo(int recorderWidth, int recorderHeight);
	}
}
