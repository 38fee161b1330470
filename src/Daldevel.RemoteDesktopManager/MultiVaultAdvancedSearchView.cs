/*
 * Registers the native view class for the multi-vault advanced search screen; it only forwards the
 * handle and coder constructors to BaseView.
 */
using AppKit;
using Foundation;
using Client;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("MultiVaultAdvancedSearchView")]
    public class MultiVaultAdvancedSearchView : BaseView
    {
        public MultiVaultAdvancedSearchView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public MultiVaultAdvancedSearchView(NSCoder coder) : base(coder)
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
