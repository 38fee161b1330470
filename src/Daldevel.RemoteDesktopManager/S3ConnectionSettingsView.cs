/*
 * Registers a BaseView subclass with the Objective-C runtime as S3ConnectionSettingsView; it
 * supplies only the handle and coder constructors used when the nib loads.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register ("S3ConnectionSettingsView")]
    public partial class S3ConnectionSettingsView : BaseView
    {
        public S3ConnectionSettingsView(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public S3ConnectionSettingsView(NSCoder coder) : base(coder)
        {
        }
    }
}
