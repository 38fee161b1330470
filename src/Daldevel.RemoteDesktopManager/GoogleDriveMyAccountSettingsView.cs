/*
 * Declares a partial view class registered with the Objective-C runtime; both constructors only
 * forward the native handle or the coder to BaseView.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("GoogleDriveMyAccountSettingsView")]
    public partial class GoogleDriveMyAccountSettingsView : BaseView
    {
        #region Constructors

        public GoogleDriveMyAccountSettingsView(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public GoogleDriveMyAccountSettingsView(NSCoder coder) : base(coder)
        {

        }
        #endregion
    }
}
