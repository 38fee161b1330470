using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface ISandboxedFreeRDPView
	{
		/// <summary>Raised when a call to the helper process failed.</summary>
		event IpcExceptionHandler OnIpcException;

		/// <summary>Gets the image ready for the next draw of the given part of the view.</summary>
		void PrepareImage(CGRect dirtyRect);

		/// <summary>Fits the remote desktop to the view's size.</summary>
		void SmartResize();
	}
}
