using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager
{
	public interface IDaldevelTerminalViewController
	{
		IDaldevelTerminal Terminal { get; }
	}
}
