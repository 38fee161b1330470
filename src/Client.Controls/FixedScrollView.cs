using System;
using AppKit;
using CoreGraphics;

namespace Client.Controls
{
	public class FixedScrollView : NSScrollView
	{
		public FixedScrollView(CGRect frameRect) : base(frameRect)
		{
			AllowsMagnification = false;
		}

		public FixedScrollView(IntPtr handle) : base(handle)
		{
		}
	}
}
