/*
 * Paints the connection header: it fills the area being redrawn with the default background color,
 * then strokes a separator line across the full width of the bounds at y = 0.
 */
using System;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;
using AppKit;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
    [Foundation.Register("ConnectionHeaderView")]
    public class ConnectionHeaderView : BaseView
    {
        public ConnectionHeaderView(IntPtr handle) : base(handle)
        {
        }

        [Foundation.Export("initWithCoder:")]
        public ConnectionHeaderView(Foundation.NSCoder coder) : base(coder)
        {
        }

        public override void DrawRect(CoreGraphics.CGRect dirtyRect)
        {
            // Only the dirty rectangle is filled. The graphics context is disposed once the fill
            // is done.
            using (var context = NSGraphicsContext.CurrentContext.GetCGContext())
            {
                context.SetFillColor(ColorConstants.DefaultBackground.CGColor);
                context.FillRect(dirtyRect);
            }
            ColorConstants.Separator.SetStroke();
            // A line width of zero makes Cocoa draw the thinnest line the device can show, so the
            // separator stays one pixel thick at any scale.
            NSBezierPath.DefaultLineWidth = 0f;
            NSBezierPath.StrokeLine(new CGPoint(Bounds.X, 0), new CGPoint(Bounds.X + Bounds.Width, 0));
        }
    }
}
