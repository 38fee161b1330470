using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client
{
	[Register("DragDestinationView")]
	public class DragDestinationView : NSView
	{
		public DragDestinationView()
		{
		}

		public DragDestinationView(CGRect frame)
			: base(frame)
		{
		}

		public DragDestinationView(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DragDestinationView(NSCoder coder)
			: base(coder)
		{
		}

		public event Func<NSDraggingInfo, NSDragOperation> ValidateDragContent;

		public event Func<NSDraggingInfo, bool> Drop;

		[Export("draggingEntered:")]
		public NSDragOperation DraggingEntered(NSDraggingInfo sender)
		{
			return ValidateDragContent?.Invoke(sender) ?? NSDragOperation.None;
		}

		[Export("performDragOperation:")]
		public bool PerformDragOperation(NSDraggingInfo sender)
		{
			return Drop?.Invoke(sender) ?? false;
		}
	}
}
