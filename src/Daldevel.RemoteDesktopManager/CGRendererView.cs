/*
 * Shows a remote desktop frame held in a shared pixel buffer. It wraps the buffer's memory in a
 * CoreGraphics bitmap context and paints a snapshot of it whenever AppKit redraws the view.
 * DrawRect draws nothing until Initialize has run. The view disposes the buffer it holds when it
 * is reinitialized or disposed.
 */
using System;
using AppKit;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
    [Foundation.Register("CGRendererView")]
    public class CGRendererView : NSView, IRendererView
    {
        #region Variable Declarations
        /// <summary>
        /// Reads straight from MemoryBuffer's memory; it stays null until Initialize runs, which is
        /// what DrawRect checks.
        /// </summary>
        CGBitmapContext cgBitmapContext;
        #endregion

        #region Properties

        public Daldevel.RemoteConnections.IMemoryBuffer MemoryBuffer { get; private set; }

        #endregion

        #region Constructors

        public CGRendererView()
            : base()
        {
        }

        public CGRendererView(IntPtr handle)
            : base(handle)
        {
        }

        [Foundation.Export("initWithCoder:")]
        public CGRendererView(Foundation.NSCoder coder)
            : base(coder)
        {
        }

        #endregion

        #region Methods

        public void Initialize(Daldevel.RemoteConnections.IMemoryBuffer memoryBuffer, int newWidth, int newHeight)
        {
            if (MemoryBuffer != null)
            {
                MemoryBuffer.Dispose();
                MemoryBuffer = null;
            }

            MemoryBuffer = memoryBuffer;
            using (var colorSpace = CGColorSpace.CreateDeviceRGB())
            {
                // Rows are newWidth * 4 bytes, so 1920 pixels give 7680 bytes. Little-endian
                // 32-bit pixels with the first component skipped lie in memory as blue, green,
                // red, unused.
                cgBitmapContext = new CGBitmapContext(MemoryBuffer.Handle, newWidth, newHeight, 8, newWidth * 4, colorSpace, CGBitmapFlags.ByteOrder32Little | CGBitmapFlags.NoneSkipFirst);
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            if (cgBitmapContext == null)
            {
                return;
            }

            var cgGraphicsContext = NSGraphicsContext.CurrentContext.GetCGContext();
            // Saving and restoring state keeps the clip from carrying into later drawing in this
            // context.
            cgGraphicsContext.SaveState();
            cgGraphicsContext.ClipToRect(dirtyRect);
            using (var image = cgBitmapContext.ToImage())
            {
                // The whole bitmap is scaled to the view bounds, and the clip limits painting to
                // the dirty area.
                cgGraphicsContext.DrawImage(new CGRect(0, 0, Bounds.Width, Bounds.Height), image);
            }
            cgGraphicsContext.RestoreState();
        }

        public void RegionUpdated(CGRect rect)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (MemoryBuffer != null)
            {
                MemoryBuffer.Dispose();
                MemoryBuffer = null;
            }
        }

        #endregion
    }
}
