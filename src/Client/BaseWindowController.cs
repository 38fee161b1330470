using System;
using AppKit;
using Foundation;

namespace Client
{
	[Register("BaseWindowController")]
	public partial class BaseWindowController : NSWindowController
	{
		public BaseWindowController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseWindowController(NSCoder coder)
			: base(coder)
		{
		}

		public BaseWindowController(string windowNibName)
			: base(windowNibName)
		{
		}
	}

	[Register("BaseWindow")]
	public class BaseWindow : NSWindow
	{
		public BaseWindow(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseWindow(NSCoder coder)
			: base(coder)
		{
		}
	}
}
