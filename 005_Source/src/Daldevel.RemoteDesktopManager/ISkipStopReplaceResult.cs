// ISkipStopReplaceResult: what the dialog behind UIService returns (SkipStopReplaceResult in UIService implements it).
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISkipStopReplaceResult
	{
		FileMovingAction Action { get; set; }

		bool ApplyToAll { get; set; }
	}
}
