/*
 * Exposes the tray icon's visibility as a service property whose getter and setter read and write
 * TrayiconManager.Visible directly, keeping no state of their own.
 */
using Client;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TrayiconService : ITrayiconService, IService
    {
        public TrayiconService()
        {
        }

        public string ServiceName { get { return "TrayiconService"; } }

        public bool Visible
        {
            get
            {
                return TrayiconManager.Visible;
            }
            set
            {
                TrayiconManager.Visible = value;
            }
        }
    }
}
