using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TerminalScriptManager
	{
		/// <summary>The terminal of the first tab opened on the entry; null when none is open or it shows no terminal.</summary>
		public static IDaldevelTerminal GetOpenedEmbeddedTerminal(Connection connection)
		{
			var terminalView = EmbeddedViewManager.GetEmbeddedView(connection) as IDaldevelTerminalViewController;
			return terminalView != null ? terminalView.Terminal : null;
		}
	}
}
