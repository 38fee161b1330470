using System;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	internal class cb132c7dd409206fd819d83c6499f0292 : SandboxedFreeRDPSession
	{
		public cb132c7dd409206fd819d83c6499f0292(RdpController controller) : base(controller)
		{
		}
	}

	internal class cb11f435fa61eed0959100d9e213e8641 : SandboxedFreeRDPViewHandler
	{
		public cb11f435fa61eed0959100d9e213e8641(INSView view, cb132c7dd409206fd819d83c6499f0292 session) : base(view, session)
		{
		}

		public event IpcExceptionHandler ccc501759d96df5d1ed587f195220c3c1
		{
			add { IpcException += value; }
			remove { IpcException -= value; }
		}

		public IntPtr c9eb850e3564a51d47bbc6cd41a9b0820 => FrameBuffer;

		public void cb8d716311edf957f2a94e3cedd7cc6ed() => SmartResize();

		public void c1faa2c021813f2abddf9380793db6d93() => ReleaseAllKeys();

		public void c611d78675068b16040eb6ce184b18b42() => ResetCursorRects();

		public void c6384b27f45bebcf5d86bbeb3d92da862(NSEvent theEvent) => FlagsChanged(theEvent);

		public void ccddccafb6d061a9cf2e8db78c0784fab(NSEvent theEvent) => KeyDown(theEvent);

		public void c74b09aa99eafce0c31ef67a86c0177c2(NSEvent theEvent) => KeyUp(theEvent);

		public void cf840dc197eef630f21476912aa9b8803(NSEvent theEvent) => MouseDown(theEvent);

		public void ce203dd772dc209c5349e277ceba71c3f(NSEvent theEvent) => MouseDragged(theEvent);

		public void c1780b1e284cac64fbeb7fb4e646dab01(NSEvent theEvent) => MouseMoved(theEvent);

		public void c2d3192a802d5012c0a6836ba55a060d4(NSEvent theEvent) => MouseUp(theEvent);

		public void c7874ff58b2880c9134e3b918428d1540(NSEvent theEvent) => OtherMouseDown(theEvent);

		public void cc1528c6cd0f2ca19ba0f3a403b243258(NSEvent theEvent) => OtherMouseDragged(theEvent);

		public void ceb13ebe9083f8471f5670086bb659c9f(NSEvent theEvent) => OtherMouseUp(theEvent);

		public void c0dfa5908ee6c00db0cca67fde83fa0db(NSEvent theEvent) => RightMouseDown(theEvent);

		public void c20ebcf7a174675ebb093af22c0daa269(NSEvent theEvent) => RightMouseDragged(theEvent);

		public void cbe8b842efd94ec159b714a059510012d(NSEvent theEvent) => RightMouseUp(theEvent);

		public void c37a31c3a18ef9718795964dfa6a57c49(NSEvent theEvent) => ScrollWheel(theEvent);
	}
}
