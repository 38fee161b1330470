using AppKit;

namespace Core
{
	public interface INativeWindow
	{
		NSWindow NativeWindow { get; }
	}
}
