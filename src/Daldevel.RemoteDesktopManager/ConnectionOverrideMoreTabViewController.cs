/*
 * Controller that exposes its loaded view as ConnectionOverrideMoreTabView. It can be created by
 * the runtime from a handle or a coder, or from code by passing the view name to
 * BaseOverrideController.
 */
using System;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionOverrideMoreTabViewController")]
    public class ConnectionOverrideMoreTabViewController : BaseOverrideController
    {
        #region Constructors

        public ConnectionOverrideMoreTabViewController (IntPtr handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public ConnectionOverrideMoreTabViewController(NSCoder coder) : base (coder)
        {
        }

        public ConnectionOverrideMoreTabViewController() : base("ConnectionOverrideMoreTabView")
        {
        }

        #endregion

        #region Properties

        new public ConnectionOverrideMoreTabView View
        {
            get
            {
                // With an explicit cast, null passes through unchanged, but a loaded view of any
                // other type throws InvalidCastException.
                return (ConnectionOverrideMoreTabView)base.View;
            }
        }

        #endregion
    }
}
