/*
 * Empty view registered as "UserInfoView". Its constructors only pass the handle or coder to
 * BaseView, and ReleaseDesignerOutlets does nothing.
 */
using System;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("UserInfoView")]
    public class UserInfoView : BaseView
    {
        private void ReleaseDesignerOutlets()
        {
        }

        #region Constructors

        public UserInfoView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public UserInfoView(NSCoder coder) : base(coder)
        {
        }

        #endregion Constructors
    }
}
