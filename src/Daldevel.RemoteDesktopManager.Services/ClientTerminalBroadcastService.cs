/*
 * Answers whether an embedded container view is broadcasting by forwarding to the static
 * TerminalBroadcastManager, and keeps no state of its own.
 */
using Client;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ClientTerminalBroadcastService : IClientTerminalBroadcastService
    {
        public ClientTerminalBroadcastService()
        {

        }

        public string ServiceName
        {
            // nameof ties this value to the class name, so renaming the class changes the reported
            // service name.
            get => nameof(ClientTerminalBroadcastService);
        }

        public bool IsBroadcasting(IEmbeddedContainerView container)
        {
            return TerminalBroadcastManager.IsBroadcasting(container);
        }
    }
}
