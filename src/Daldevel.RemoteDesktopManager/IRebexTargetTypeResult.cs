using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRebexTargetTypeResult
	{
		bool Canceled { get; set; }

		BatchActionPuttyRebexConnectionType TargetType { get; set; }
	}
}
