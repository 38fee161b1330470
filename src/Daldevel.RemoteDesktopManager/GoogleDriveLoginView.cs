/*
 * A view with no members beyond its native constructors, so all behaviour comes from BaseView.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [Register("GoogleDriveLoginView")]
    public class GoogleDriveLoginView : BaseView
    {
        #region Constructors

        public GoogleDriveLoginView(IntPtr handle) : base(handle)
        {

        }

        /// <summary>
        /// Exported as initWithCoder:, so views decoded from an archive are built here.
        /// </summary>
        [Export("initWithCoder:")]
        public GoogleDriveLoginView(NSCoder coder) : base(coder)
        {
            
        }
        #endregion
    }
}
