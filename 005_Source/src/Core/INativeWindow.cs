// INativeWindow: a window that hands out the NSWindow it wraps.
using AppKit;

namespace Core
{
	public interface INativeWindow
	{
		NSWindow NativeWindow { get; }
	}
}
