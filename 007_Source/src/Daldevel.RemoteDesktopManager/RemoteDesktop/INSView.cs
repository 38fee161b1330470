// INSView: the parts of an NSView that the code driving a remote desktop view needs, whatever NSView subclass
// (OpenGL, Metal, plain) draws the desktop.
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
