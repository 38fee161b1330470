using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	// The terminal settings of an entry as the Mac client stores them (Connection.TerminalMac): the same settings
	// as TerminalConnection, told apart by their type where a connector resolves the private key of the Mac side.
	[Serializable]
	public class TerminalConnectionMac : TerminalConnection
	{
	}
}
