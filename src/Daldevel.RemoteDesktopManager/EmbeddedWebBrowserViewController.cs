/*
 * A bare NSObject subclass whose constructor adds no state or setup.
 */
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedWebBrowserViewController : NSObject
    {
        public EmbeddedWebBrowserViewController()
        {
        }
    }
}
