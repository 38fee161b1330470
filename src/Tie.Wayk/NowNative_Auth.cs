/*
 * Binds native authentication. GetAuth takes the auth handle from a sharee, and on that handle
 * callers set the type, username and password, check whether a type is supported, reach its Pfp
 * handle, register begin, success and failure callbacks, and free it. Several setters return a raw
 * IntPtr, which the caller must interpret.
 */
using System;
using System.Runtime.InteropServices;

namespace Tie.Wayk
{
    public static unsafe class NativeNowAuth
    {
        /// <summary>
        /// The three callback types are declared Cdecl to match the calling convention used by
        /// every import in this class.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnAuthBeginCallback(IntPtr auth);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnAuthSuccessCallback(IntPtr ctx, IntPtr success);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate Int32 OnAuthFailureCallback(IntPtr ctx, IntPtr success);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAuth_Free", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean Free(IntPtr auth);

        [DllImport("libDaldevelWayk", EntryPoint = "NowSharee_GetAuth", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetAuth(IntPtr sharee);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAuth_GetPfp", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetPfp(IntPtr auth);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAuth_Init", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Init(IntPtr auth);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAuth_IsSupported", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean IsSupported(IntPtr auth, Int32 type);

        /// <summary>
        /// Keep the delegate referenced for as long as it stays registered, because the marshaled
        /// function pointer does not keep it alive.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowAuth_RegisterCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern Boolean RegisterCallback(IntPtr auth, String name, Delegate function, IntPtr param);

        /// <summary>
        /// The password is marshaled as a temporary ANSI copy for the duration of the call.
        /// </summary>
        [DllImport("libDaldevelWayk", EntryPoint = "NowAuth_SetPassword", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetPassword(IntPtr auth, String password);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAuth_SetType", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetType(IntPtr auth, Int32 type);

        [DllImport("libDaldevelWayk", EntryPoint = "NowAuth_SetUsername", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SetUsername(IntPtr auth, String username);
    }
}
