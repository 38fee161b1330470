/*
 * Connects the application's service interfaces to their concrete implementations. For each
 * interface, one new instance is registered in ServiceContainer. The security provider is handled
 * differently: it is assigned directly on BusinessManager instead of being placed in the
 * container.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	public static class ServiceInitializer
	{
		public static void Initialize()
		{
			ServiceContainer.Register(typeof(IEmbeddedViewService), new EmbeddedViewService());
			ServiceContainer.Register(typeof(IUIService), new UIService());
			ServiceContainer.Register(typeof(IActionService), new ActionService());
			ServiceContainer.Register(typeof(ITrayiconService), new TrayiconService());
			ServiceContainer.Register(typeof(IProfileService), new ProfileService());
			ServiceContainer.Register(typeof(IDiagnosticService), new DiagnosticService());
			// These three are registered under interfaces from the Client namespace rather than
			// this application's Services namespace.
			ServiceContainer.Register(typeof(Client.IClientService), new ClientService());
			ServiceContainer.Register(typeof(Client.IClientEmbeddedViewService), new ClientEmbeddedViewService());
			ServiceContainer.Register(typeof(Client.IClientTerminalBroadcastService), new ClientTerminalBroadcastService());
			ServiceContainer.Register(typeof(ITerminalScriptService), new TerminalScriptService());
			// Assigned as a static property instead of a container registration, so code reaches
			// it through BusinessManager.
			BusinessManager.SecurityProviderService = new BusinessSecurityProviderService();
		}
	}
}
