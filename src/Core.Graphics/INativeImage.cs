using AppKit;

namespace Core.Graphics
{
	public interface INativeImage
	{
		NSImage NativeImage { get; }
	}
}
