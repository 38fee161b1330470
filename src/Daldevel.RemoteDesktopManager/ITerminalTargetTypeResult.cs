using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface ITerminalTargetTypeResult
	{
		bool Canceled { get; set; }

		BatchActionDaldevelTerminalConnectionType TargetType { get; set; }
	}
}
