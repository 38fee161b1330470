using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client.Controls
{
	[Register("DaldevelScrollView")]
	public class DaldevelScrollView : NSScrollView
	{
		public DaldevelScrollView()
		{
		}

		public DaldevelScrollView(IntPtr handle) : base(handle)
		{
		}

		public DaldevelScrollView(CGRect frameRect) : base(frameRect)
		{
		}

		/// <summary>When set, the wheel does not scroll the view: the event goes on to the next responder.</summary>
		public bool DisableScrollWheel { get; set; }

		public override void ScrollWheel(NSEvent theEvent)
		{
			if (DisableScrollWheel)
			{
				NextResponder?.ScrollWheel(theEvent);
				return;
			}

			base.ScrollWheel(theEvent);
		}
	}
}
