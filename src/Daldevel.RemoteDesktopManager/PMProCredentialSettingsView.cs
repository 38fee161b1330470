/*
 * Registers a BaseView subclass under this name with Objective-C so that native code can construct
 * it.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("PMProCredentialSettingsView")]
    public class PMProCredentialSettingsView : BaseView
	{
        /// <summary>
        /// Wraps an existing native instance identified by its pointer handle.
        /// </summary>
        public PMProCredentialSettingsView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
        public PMProCredentialSettingsView(NSCoder coder) : base(coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
	}
}
