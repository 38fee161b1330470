/*
 * Registers a BaseView subclass with the Objective-C runtime and supplies the constructors used to
 * wrap an existing native handle or decode the view from an archive.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionOverrideMoreTabView")]
    public class ConnectionOverrideMoreTabView : BaseView
    {
        #region Constructors

        public ConnectionOverrideMoreTabView(IntPtr handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public ConnectionOverrideMoreTabView(NSCoder coder) : base (coder)
        {
        }
        #endregion
    }
}
