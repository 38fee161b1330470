// ITerminalTargetTypeResult: what the dialog behind UIService returns (TerminalTargetTypeResult in UIService implements it).
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITerminalTargetTypeResult
	{
		bool Canceled { get; set; }

		BatchActionDaldevelTerminalConnectionType TargetType { get; set; }
	}
}
