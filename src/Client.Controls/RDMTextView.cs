using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client.Controls
{
	[Register("RDMTextView")]
	public class RDMTextView : NSTextView
	{
		public RDMTextView()
		{
		}

		public RDMTextView(CGRect frame)
			: base(frame)
		{
		}

		public RDMTextView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMTextView(NSCoder coder)
			: base(coder)
		{
		}
	}
}
