/*
 * Gives internal code short static access to two services. Each property read resolves its service
 * from ServiceContainer again, and nothing is cached here.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    internal static class ServiceShortcuts
    {
        public static ILucidService LucidService
        {
            get { return ServiceContainer.Resolve<ILucidService>(); }
        }

        public static ITerminalScriptService TerminalScriptService
        {
            get { return ServiceContainer.Resolve<ITerminalScriptService>(); }
        }
    }
}
