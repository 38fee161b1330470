// FixedScrollView: a scroll view whose content keeps its size (no magnification), so a remote desktop larger than its
// tab is scrolled pixel for pixel.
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
