/*
 * Declares typed entry points into the Objective-C runtime's message dispatch, so managed code can
 * call methods on native objects by selector. Every extern maps to objc_msgSend or
 * objc_msgSendSuper. The method name gives the return type first, then each argument type after
 * the receiver and selector. The msgSend form messages an object handle directly. The msgSendSuper
 * form starts method lookup at the superclass, which a managed subclass of a bound type needs.
 * Bindings compare against this_assembly to pick between the two forms.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace API
{
	class Messaging
	{
        /// <summary>
        /// Absolute path of the Objective-C runtime library; every import below binds to it.
        /// </summary>
        private const string LIBOBJC_DYLIB = "/usr/lib/libobjc.dylib";
        
        /// <summary>
        /// Bindings compare a runtime type's assembly with this one. A match means the object can
        /// be messaged directly. Otherwise calls go through the super variants, so a managed
        /// override exported under the same selector is not invoked again.
        /// </summary>
        internal static Assembly this_assembly = typeof(Messaging).Assembly;

		/// <summary>
		/// objc_msgSend has no fixed C signature, so each extern here fixes one argument and return
		/// layout. A selector must be sent through the overload whose types match the native
		/// method. For example, a method that takes one object and returns an object uses
		/// IntPtr_objc_msgSend_IntPtr.
		/// </summary>
		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend (IntPtr receiever, IntPtr selector);

		/// <summary>
		/// In the super forms the first argument is a pointer to an objc_super record (the receiver
		/// plus the class where lookup starts), not the object itself.
		/// </summary>
		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper (IntPtr receiever, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_IntPtr (IntPtr receiever, IntPtr selector, IntPtr arg1);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_IntPtr (IntPtr receiever, IntPtr selector, IntPtr arg1);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3);

		/// <summary>
		/// The void forms ignore whatever the native method leaves in the return register.
		/// </summary>
		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern void void_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);

		[DllImport (LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1);

		/// <summary>
		/// The return is marshaled as one byte to match Objective-C BOOL. The default four-byte
		/// bool marshaling would also read upper bytes of the return register, which may hold
		/// unrelated data.
		/// </summary>
		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool bool_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		[return: MarshalAs(UnmanagedType.I1)]
		public static extern bool bool_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern int int_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern int int_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern UInt32 UInt32_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern UInt32 UInt32_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern float float_objc_msgSend (IntPtr receiver, IntPtr selector);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern float float_objc_msgSendSuper (IntPtr receiver, IntPtr selector);

		/// <summary>
		/// The bool argument is passed as a single byte for the same reason.
		/// </summary>
		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern void void_objc_msgSend_bool (IntPtr receiver, IntPtr selector, [MarshalAs(UnmanagedType.I1)] bool arg1);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_bool (IntPtr receiver, IntPtr selector, [MarshalAs(UnmanagedType.I1)] bool arg1);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern void void_objc_msgSend_int (IntPtr receiver, IntPtr selector, int arg1);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_int (IntPtr receiver, IntPtr selector, int arg1);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern void void_objc_msgSend_UInt32 (IntPtr receiver, IntPtr selector, UInt32 arg1);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_UInt32 (IntPtr receiver, IntPtr selector, UInt32 arg1);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr_int (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, int arg3);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr_int (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, int arg3);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern int int_objc_msgSend_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern int int_objc_msgSendSuper_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2);

		/// <summary>
		/// All six arguments travel as raw handles, so callers pass IntPtr.Zero where native code
		/// expects nil.
		/// </summary>
		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSend")]
		public static extern void void_objc_msgSend_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4, IntPtr arg5, IntPtr arg6);

		[DllImport(LIBOBJC_DYLIB, EntryPoint="objc_msgSendSuper")]
		public static extern void void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4, IntPtr arg5, IntPtr arg6);
	}
}
