using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager.Interop
{
	// RemoteDesktopNative: the entry points of the program's native VNC / Apple Remote Desktop client (built on
	// libvncclient). The library stays behind these DllImports: where it is absent, a call fails with DllNotFoundException.
	public static class RemoteDesktopNative
	{
		private const string Library = "libRemoteDesktopNative";

		[DllImport(Library, CharSet = CharSet.Ansi)]
		public static extern IntPtr VNCInitialize(string host, int port, string userName, string password, [MarshalAs(UnmanagedType.I1)] bool verbose);

		[DllImport(Library, CharSet = CharSet.Ansi)]
		public static extern void VNCInitSessionLogging(string logPath, string logName);

		[DllImport(Library, CharSet = CharSet.Ansi)]
		public static extern void VNCSetProxy(IntPtr session, string proxyHost);

		[DllImport(Library)]
		public static extern void VNCSetAuthenticationMethod(IntPtr session, uint authenticationMethod);

		[DllImport(Library)]
		public static extern void VNCSetColourDepth(IntPtr session, uint colourDepth);

		[DllImport(Library)]
		public static extern void VNCSetPreferredEncoding(IntPtr session, uint encoding);

		[DllImport(Library)]
		public static extern void VNCSetDisplayInfoCallback(IntPtr session, DisplayInfo2Callback callback);

		[DllImport(Library)]
		public static extern void VNCSetServerCutCallback(IntPtr session, ServerClipboardCallback callback);

		[DllImport(Library)]
		public static extern void DisableServerCutCallback(IntPtr session, ServerClipboardCallback callback);

		[DllImport(Library)]
		public static extern void VNCSetRegionUpdate(IntPtr session, RegionUpdatedCallback callback);

		[DllImport(Library)]
		public static extern void VNCSetDisplayChangeCallback(IntPtr session, VncDisplayChangeCallback callback);

		[DllImport(Library)]
		public static extern void VNCSetVerifyCertificateCallback(IntPtr session, VncVerifyCertificateCallback callback);

		[DllImport(Library)]
		public static extern void VNCSetARDFlavor(IntPtr session, byte securityType);

		[DllImport(Library)]
		public static extern void VNCSetSessionSelectType(IntPtr session, uint sessionSelectType);

		[DllImport(Library)]
		public static extern void VNCARDSetLocalCursorHidden(IntPtr session, [MarshalAs(UnmanagedType.I1)] bool hidden, uint flavor);

		[DllImport(Library)]
		public static extern int VNCConnectFromClient(IntPtr session);

		[DllImport(Library)]
		public static extern int VNCDisconnectFromClient(IntPtr session);

		[DllImport(Library)]
		public static extern int VNCConnectFromServer(IntPtr session);

		[DllImport(Library)]
		public static extern int VNCDisconnectFromServer(IntPtr session, [MarshalAs(UnmanagedType.I1)] bool notify);

		[DllImport(Library)]
		public static extern void VNCWaitForMessageFromClient(IntPtr session);

		[DllImport(Library)]
		public static extern int VNCRunLoop(IntPtr session);

		[DllImport(Library)]
		public static extern uint VNCGetWidth(IntPtr session);

		[DllImport(Library)]
		public static extern uint VNCGetHeight(IntPtr session);

		[DllImport(Library)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool VNCIsARD(IntPtr session);

		[DllImport(Library)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool VNCIsAppleRemoteDesktop(IntPtr session);

		[DllImport(Library)]
		public static extern void VNCSetDesktopSize(IntPtr session, ushort width, ushort height);

		[DllImport(Library)]
		public static extern void VNCSetFrameBuffer(IntPtr session, IntPtr frameBuffer);

		[DllImport(Library)]
		public static extern void VNCSendKeyEvent(IntPtr session, uint modifiers, uint keySymbol, [MarshalAs(UnmanagedType.I1)] bool down);

		[DllImport(Library)]
		public static extern void VNCSendButtonEvent(IntPtr session, byte buttonMask, ushort x, ushort y);

		[DllImport(Library, CharSet = CharSet.Ansi)]
		public static extern void VNCServerCutChange(IntPtr session, string text, int length);

		[DllImport(Library)]
		public static extern void VNCRequestServerCut(IntPtr session);
	}
}
