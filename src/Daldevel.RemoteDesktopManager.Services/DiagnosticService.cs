/*
 * Exposes diagnostic report creation as a service with a fixed service name, returning the text
 * from the static DiagnosticManager.CreateDiagnosticReport unchanged.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class DiagnosticService : IDiagnosticService, IService
    {
        public DiagnosticService()
        {
        }

        public string ServiceName { get { return "DiagnosticVPN"; } }

        public string CreateDiagnosticReport()
        {
            return DiagnosticManager.CreateDiagnosticReport();
        }
    }
}
