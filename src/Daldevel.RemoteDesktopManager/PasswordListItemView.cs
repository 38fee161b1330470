/*
 * Defines a view that native code can create by name and that carries a Connection for the
 * ITouchConnection interface. The property only reads and writes a private field, and both
 * constructors pass straight to BaseView.
 */
using System;

using Client;
using Client.Controls;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PasswordListItemView")]
    public class PasswordListItemView : BaseView, ITouchConnection
    {
        #region Constructors

        /// <summary>
        /// Used when the runtime wraps an existing native view through its handle.
        /// </summary>
        public PasswordListItemView(IntPtr handle) : base(handle)
        {

        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public PasswordListItemView(NSCoder coder) : base(coder)
        {

        }
        #endregion

        #region Bindings properties
        #endregion

        #region Properties
        Connection connection;

        public Connection TouchConnection
        {
            get { return connection; }
            set { connection = value; }
        }
        #endregion

        #region Methods

        private void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}
