namespace Daldevel.RemoteDesktopManager
{
    using System;
    using AppKit;
    using Client;
    using Foundation;

    // ReSharper disable once InheritdocConsiderUsage
    [Register("BatchEditGeneralGeneralView")]
    public class BatchEditGeneralGeneralView : BaseView
    {
        public BatchEditGeneralGeneralView (nint handle) : base (handle)
        {
        }
        
        [Export("initWithCoder:")]
        public BatchEditGeneralGeneralView (NSCoder coder) : base (coder)
        {
        }

        void ReleaseDesignerOutlets ()
        {
        }
    }
}
