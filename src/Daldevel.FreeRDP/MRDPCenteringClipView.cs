using System;
using AppKit;
using CoreGraphics;

namespace Daldevel.FreeRDP
{
	public class MRDPCenteringClipView : NSClipView
	{
		public MRDPCenteringClipView(CGRect frameRect) : base(frameRect)
		{
		}

		public override CGRect ConstrainBoundsRect(CGRect proposedBounds)
		{
			CGRect rect = base.ConstrainBoundsRect(proposedBounds);
			if (DocumentView == null)
			{
				return rect;
			}
			CGRect frame = DocumentView.Frame;
			if (proposedBounds.Width >= frame.Width)
			{
				rect.X = (nfloat)Math.Round((proposedBounds.Width - frame.Width) / -2.0);
			}
			if (proposedBounds.Height >= frame.Height)
			{
				rect.Y = (nfloat)Math.Round((proposedBounds.Height - frame.Height) / -2.0);
			}
			return rect;
		}

		/// <summary>Moves the desktop to the center of the clip view.</summary>
		public void CenterView()
		{
			SetBoundsOrigin(ConstrainBoundsRect(Bounds).Location);
		}
	}
}
