/*
 * Exposes TerminalScriptManager's lookup of an open embedded terminal as a service; the result for
 * a connection comes straight from that static manager, unchanged.
 */
using Client;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TerminalScriptService : ITerminalScriptService, IService
    {
        public TerminalScriptService()
        {
        }

        public string ServiceName { get { return "TerminalScriptService"; } }

        public IDaldevelTerminal GetOpenedEmbeddedTerminal(Connection connection)
        {
            return TerminalScriptManager.GetOpenedEmbeddedTerminal(connection);
        }
    }
}
