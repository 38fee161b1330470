/*
 * Makes a BaseView subclass available to the Objective-C runtime; both of its constructors only
 * pass their argument through to the base.
 */
using System;
using Foundation;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedDropBoxExplorerView")]
	public class EmbeddedDropBoxExplorerView : BaseView
	{
		public EmbeddedDropBoxExplorerView (nint handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public EmbeddedDropBoxExplorerView (NSCoder coder) : base(coder)
		{
		}

        private void Cleanup()
        {
        }		
    }
}
