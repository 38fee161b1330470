// Objective-C message sends through libobjc that NativeContainer makes to the native iTerm session (the library is the host's).
using System;
using System.Runtime.InteropServices;

namespace Daldevel.Messaging
{
	static class Messaging
	{
		private const string LIBOBJC_DYLIB = "/usr/lib/libobjc.dylib";

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern void void_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool bool_objc_msgSend (IntPtr receiver, IntPtr selector);
	}
}
