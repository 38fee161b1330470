// INativeImage: an image that hands out the platform image it wraps.
using AppKit;

namespace Core.Graphics
{
	public interface INativeImage
	{
		NSImage NativeImage { get; }
	}
}
