// IRebexTargetTypeResult: what the dialog behind UIService returns (RebexTargetTypeResult in UIService implements it).
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IRebexTargetTypeResult
	{
		bool Canceled { get; set; }

		BatchActionPuttyRebexConnectionType TargetType { get; set; }
	}
}
