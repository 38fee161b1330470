using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so XIB files referring to
    /// it must use the same string.
    /// </summary>
    [Register("GeneralDocumentSettingsView")]
    public class GeneralDocumentSettingsView : BaseView
    {
        #region Constructors

        // Called when created from unmanaged code
        public GeneralDocumentSettingsView(nint handle) : base(handle)
        {
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public GeneralDocumentSettingsView(NSCoder coder) : base(coder)
        {
        }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
