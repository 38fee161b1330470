/*
 * Registers a BaseView subclass with the Objective-C runtime under the attribute's name, adding no
 * behavior beyond what its base class provides.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedAzureStorageExplorerView")]
	public class EmbeddedAzureStorageExplorerView : BaseView
	{
		public EmbeddedAzureStorageExplorerView (nint handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public EmbeddedAzureStorageExplorerView (NSCoder coder) : base(coder)
		{
		}

        private void Cleanup()
        {
        }		
    }
}
