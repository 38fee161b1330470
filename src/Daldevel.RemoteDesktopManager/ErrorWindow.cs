/*
 * Registers ErrorWindow with the Objective-C runtime; both constructors, from a native handle or
 * from an archive, run Setup.
 */
using System;
using AppKit;
using Foundation;

using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("ErrorWindow")]
    public class ErrorWindow : BaseWindow
	{
        public ErrorWindow (IntPtr handle) : base (handle)
        {
            Setup();
        }

        [Export ("initWithCoder:")]
        public ErrorWindow(NSCoder coder) : base (coder)
        {
            Setup();
        }
		
        /// <summary>
        /// Lets AppKit make this window key so that it receives keyboard input.
        /// </summary>
        public override bool CanBecomeKeyWindow => true;

	    private void Setup()
	    {
	    }
	}
}
