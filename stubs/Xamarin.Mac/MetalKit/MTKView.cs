// Stands in for the macOS framework (MetalKit): a view for Metal drawing. With no Metal device on this host there is
// no drawable and no render pass; the view keeps its settings.
using System;
using AppKit;
using CoreGraphics;
using Metal;

namespace MetalKit
{
	public class MTKView : NSView
	{
		public MTKView (CGRect frameRect, IMTLDevice device) : base (frameRect)
		{
			Device = device;
		}

		public MTKView (IntPtr handle) : base (handle) { }

		public virtual IMTLDevice Device { get; set; }

		public virtual MTLPixelFormat ColorPixelFormat { get; set; } = MTLPixelFormat.BGRA8Unorm;

		public virtual MTLClearColor ClearColor { get; set; } = new MTLClearColor (0, 0, 0, 1);

		public virtual IMTLDrawable CurrentDrawable => null;

		public virtual MTLRenderPassDescriptor CurrentRenderPassDescriptor => Device == null ? null : MTLRenderPassDescriptor.CreateRenderPassDescriptor ();

		public virtual void Draw () { }
	}
}
