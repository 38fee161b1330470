using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISkipStopReplaceResult
	{
		FileMovingAction Action { get; set; }

		bool ApplyToAll { get; set; }
	}
}
