// Stand-in for the native bindings of the maker's Daldevel.RemoteConnections: the keyboard tables of FreeRDP's winpr
// library and the IOKit / CoreFoundation calls that find the kind of keyboard plugged in. They stay behind their
// DllImports: a call fails where the library is absent.
using System;
using System.Runtime.InteropServices;

namespace Daldevel.RemoteConnections
{
	/// <summary>The keyboard conversions of FreeRDP (winpr/input.h).</summary>
	public static class NativeRDP
	{
		private const string WinPR = "winpr2";

		[DllImport(WinPR, EntryPoint = "GetVirtualKeyCodeFromKeycode")]
		private static extern uint GetVirtualKeyCodeFromKeycode(uint keycode, uint dwFlags);

		[DllImport(WinPR, EntryPoint = "GetVirtualScanCodeFromVirtualKeyCode")]
		private static extern uint GetVirtualScanCodeFromVirtualKeyCode(uint vkcode, uint dwKeyboardType);

		/// <summary>The Windows virtual key of a key code of the given set (1: Apple key code + 8, 2: evdev).</summary>
		public static uint GetVKFromKeyCode(uint keycode, uint keycodeType)
		{
			return GetVirtualKeyCodeFromKeycode(keycode, keycodeType);
		}

		/// <summary>The scancode of a Windows virtual key (with the extended bit 0x100) for a keyboard type (4: IBM enhanced).</summary>
		public static uint GetScanCodeFromVK(uint virtualKey, uint keyboardType)
		{
			return GetVirtualScanCodeFromVirtualKeyCode(virtualKey, keyboardType);
		}
	}

	/// <summary>The HID manager calls of IOKit.</summary>
	public static class IOKit
	{
		private const string Library = "/System/Library/Frameworks/IOKit.framework/IOKit";

		public const uint kIOHIDOptionsTypeNone = 0;
		public const uint NoErr = 0;
		public const string kIOHIDVendorIDKey = "VendorID";
		public const string kIOHIDProductIDKey = "ProductID";

		[DllImport(Library)]
		public static extern IntPtr IOHIDManagerCreate(IntPtr allocator, uint options);

		[DllImport(Library)]
		public static extern void IOHIDManagerSetDeviceMatching(IntPtr manager, IntPtr matching);

		[DllImport(Library)]
		public static extern uint IOHIDManagerOpen(IntPtr manager, uint options);

		[DllImport(Library)]
		public static extern IntPtr IOHIDManagerCopyDevices(IntPtr manager);

		[DllImport(Library)]
		public static extern IntPtr IOHIDDeviceGetProperty(IntPtr device, IntPtr key);
	}

	/// <summary>The set and number calls of CoreFoundation.</summary>
	public static class CoreFoundation
	{
		private const string Library = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

		public const int kCFNumberSInt32Type = 3;

		[DllImport(Library, EntryPoint = "CFSetGetCount")]
		private static extern IntPtr CFSetGetCountNative(IntPtr set);

		public static int CFSetGetCount(IntPtr set)
		{
			return (int)CFSetGetCountNative(set);
		}

		[DllImport(Library)]
		public static extern void CFSetGetValues(IntPtr set, IntPtr values);

		[DllImport(Library)]
		public static extern void CFRelease(IntPtr cf);

		[DllImport(Library)]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool CFNumberGetValue(IntPtr number, int theType, out int value);
	}
}
