// IDaldevelTerminalViewController: an embedded session view that shows a terminal (SSH, Telnet, tunnel).
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDaldevelTerminalViewController
	{
		IDaldevelTerminal Terminal { get; }
	}
}
