using AppKit;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface INSView
	{
		CGRect Bounds { get; }

		NSWindow Window { get; }

		void SetNeedsDisplayInRect(CGRect invalidRect);

		void AddCursorRect(CGRect aRect, NSCursor cursor);

		CGPoint ConvertPointFromView(CGPoint aPoint, NSView aView);
	}
}
